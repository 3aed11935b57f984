using FileCatalog;

namespace Files.Copy
{
    /// <summary>
    /// Fields are readonly and set only here, so a request never changes after construction.
    /// </summary>
    public class FileCopyRequest
    {
        public readonly FileRecord File;
        public readonly string TargetPath;
        public readonly bool Overwrite;

        public FileCopyRequest(FileRecord file, string targetPath, bool overwrite)
        {
            File = file;
            TargetPath = targetPath;
            Overwrite = overwrite;
        }
    }
}
