namespace fy
{
    public static class ConnectionStringFactory
    {
        public static string GetConnectionString(string path)
        {
            return "Data Source=" + path;
        }
    }
}
