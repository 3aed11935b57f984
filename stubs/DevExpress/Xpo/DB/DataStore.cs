// Stand-in for DevExpress XPO (DevExpress.Xpo.DB): a data store kept as an XML file, one element per persistent object.
using System;
using System.IO;
using System.Xml;

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption
    {
        DatabaseAndSchema
    }

    /// <summary>
    /// Unlike XPO's IDataStore, which selects and modifies rows, this hands over the whole XML
    /// document.
    /// </summary>
    public interface IDataStore
    {
        XmlDocument Read();
        void Update(Action<XmlDocument> change);
    }

    internal class XmlFileDataStore : IDataStore
    {
        private static readonly object FileLock = new object();
        private readonly string path;

        public XmlFileDataStore(string path)
        {
            this.path = path;
            lock (FileLock)
            {
                if (!File.Exists(path))
                {
                    XmlDocument document = new XmlDocument();
                    document.LoadXml("<XpoData NextOid=\"1\"/>");
                    document.Save(path);
                }
            }
        }

        public XmlDocument Read()
        {
            lock (FileLock)
            {
                XmlDocument document = new XmlDocument();
                document.Load(path);
                return document;
            }
        }

        public void Update(Action<XmlDocument> change)
        {
            lock (FileLock)
            {
                XmlDocument document = Read();
                change(document);
                document.Save(path);
            }
        }
    }
}
