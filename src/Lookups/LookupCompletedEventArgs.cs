/*
 * Completion arguments for an asynchronous lookup, carrying the parent entry row and the entries
 * found under it.
 */
namespace Lookups
{
    using System.ComponentModel;
    using FileSystem3;

    public class LookupCompletedEventArgs : AsyncCompletedEventArgs
    {
        private FileSystemDataSet.EntryRow parentRow;
        private FileSystemDataSet.EntryRow[] entriesFound;

        public LookupCompletedEventArgs(FileSystemDataSet.EntryRow parentRow, FileSystemDataSet.EntryRow[] entriesFound, System.Exception e, bool isCancelled, object state)
            : base(e, isCancelled, state)
        {
            this.parentRow = parentRow;
            this.entriesFound = entriesFound;
        }

        // Parent row.
        public FileSystemDataSet.EntryRow GetParentRow()
        {
            // RaiseExceptionIfNecessary throws when the lookup failed or was cancelled, so rows
            // are handed out only after a successful lookup.
            this.RaiseExceptionIfNecessary();
            return this.parentRow; 
        }

        // Entries found under the parent row.
        public FileSystemDataSet.EntryRow[] GetEntries()
        {
            this.RaiseExceptionIfNecessary();
            return this.entriesFound;
        }
    }
}
