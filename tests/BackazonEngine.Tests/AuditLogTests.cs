namespace BackazonEngine.Tests
{
    using System;
    using System.IO;
    using AppPaths;
    using FileWatch;
    using Xunit;

    public class AuditLogTests
    {
        [Fact]
        public void EachRenameAppendsOneLineToTheAuditLog()
        {
            string log = AppPaths2.GetAppFolderWithSeparator() + "AuditLog.txt";
            // Keeps the existing log so the finally block can put it back; null means there was
            // none, and the log is then deleted.
            string before = File.Exists(log) ? File.ReadAllText(log) : null;
            try
            {
                // Counts the lines already there, because the log is shared per machine and may
                // hold earlier entries.
                int lines = before == null ? 0 : File.ReadAllLines(log).Length;
                SettingsWatcher.AppendAuditLine(Guid.NewGuid(), Guid.NewGuid());
                SettingsWatcher.AppendAuditLine(Guid.NewGuid(), Guid.NewGuid());
                Assert.Equal(lines + 2, File.ReadAllLines(log).Length);
            }
            finally
            {
                if (before == null)
                    File.Delete(log);
                else
                    File.WriteAllText(log, before);
            }
        }
    }
}
