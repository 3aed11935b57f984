namespace App.FileStorage
{
    public static class ConnectionStringFactory
    {
        /// <summary>
        /// Builds a connection string whose only setting is the data file path.
        /// </summary>
        public static string GetConnectionString(string path)
        {
            return "Data Source=" + path;
        }
    }
}
