using System;

namespace App.Events
{
    /// <summary>
    /// Error is null when the download finished or was skipped.
    /// </summary>
    public class DownloadStatusEventArgs : EventArgs
    {
        public readonly Exception Error;

        public DownloadStatusEventArgs(Exception error)
        {
            Error = error;
        }
    }
}
