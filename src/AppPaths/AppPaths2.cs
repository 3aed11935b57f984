namespace AppPaths
{
    using System;
    using System.IO;

    /// <summary>
    /// Each folder getter creates its folder on every call, so a returned path always exists.
    /// </summary>
    public static class AppPaths2
    {
        public static string GetAppFolder()
        {
            return EnsureFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Backazon"));
        }

        public static string GetAppFolderWithSeparator()
        {
            return GetAppFolder() + Path.DirectorySeparatorChar;
        }

        public static string GetDataFolder()
        {
            return EnsureFolder(Path.Combine(GetAppFolder(), "Data"));
        }

        public static string GetDataFolderWithSeparator()
        {
            return GetDataFolder() + Path.DirectorySeparatorChar;
        }

        /// <summary>The job spec file of a job, in the data folder.</summary>
        public static string GetFolderForId(Guid id)
        {
            // Guid.ToString() gives the hyphenated form, so the result looks like
            // ...\Data\<guid>.jobspec.
            return GetDataFolderWithSeparator() + id.ToString() + ".jobspec";
        }

        private static string EnsureFolder(string folder)
        {
            // CreateDirectory creates any missing parents and does nothing when the folder already
            // exists.
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
