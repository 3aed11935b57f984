namespace Updates.Checking
{
    public class InstalledVersion
    {
        /// <summary>
        /// Version of the assembly holding this class. Compared against the stored release version.
        /// </summary>
        public System.Version GetVersion()
        {
            return typeof(InstalledVersion).Assembly.GetName().Version;
        }
    }
}
