// Stand-in for DevExpress XPO (DevExpress.Xpo): opens the data store named by the connection string's Data Source.
using System;
using DevExpress.Xpo.DB;

namespace DevExpress.Xpo
{
    public static class XpoDefault
    {
        /// <summary>
        /// Ignores autoCreateOption and always opens Data Source as an XML file, unlike DevExpress.
        /// </summary>
        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption,
            out IDisposable[] objectsToDisposeOnDisconnect)
        {
            objectsToDisposeOnDisconnect = new IDisposable[0];
            foreach (string part in connectionString.Split(';'))
            {
                int equals = part.IndexOf('=');
                if (equals > 0 && part.Substring(0, equals).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    return new XmlFileDataStore(part.Substring(equals + 1).Trim());
                }
            }
            throw new ArgumentException("The connection string names no Data Source: " + connectionString);
        }
    }
}
