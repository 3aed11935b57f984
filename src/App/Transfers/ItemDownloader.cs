using System;
using System.IO;
using App.Downloading;
using App.Events;
using App.Items;
using App.Limits;
using Containers2;
using Disposal2;
using FileCatalog;
using Files.Copy;
using ManagedThreading;
using Memory.Pooling;
using Projects;
using Storage;

namespace App.Transfers
{
    /// <summary>
    /// Downloads a file, or a container tree, to a local path. Each file is queued on a shared
    /// thread pool, and Run rethrows the recorded error once all work has drained.
    /// </summary>
    public class ItemDownloader : DisposableBase
    {
        private IProjectItem itemToDownload;
        private string target;
        private bool overwrite;
        private bool copySubdirectories;
        private MemoryPool bufferPool;
        private ManagedThreadPool threadPool;
        private bool cancelled;
        private Exception error;

        public ItemDownloader(IProjectItem itemToDownload, string target, bool overwrite, bool copySubdirectories)
        {
            this.itemToDownload = itemToDownload;
            this.target = target;
            this.overwrite = overwrite;
            this.copySubdirectories = copySubdirectories;
            // All downloads share one 64 MiB buffer pool and eight worker threads. Dispose
            // releases both.
            bufferPool = new MemoryPool(SizeLimits.MaxMemoryBufferBytes());
            threadPool = new ManagedThreadPool(8);
            error = null;
        }

        /// <summary>
        /// An item that is neither an IContainer2 nor a FileRecord downloads nothing, and Run
        /// returns without error.
        /// </summary>
        public void Run()
        {
            if (itemToDownload is IContainer2)
            {
                DownloadContainer(itemToDownload as IContainer2, target);
            }
            else
            {
                if (itemToDownload is FileRecord)
                {
                    DownloadFile(itemToDownload as FileRecord, target);
                }
            }
            // Run waits before it checks error, because completion handlers set error from worker
            // threads.
            threadPool.WaitUntilIdle();
            if (error != null)
            {
                throw error;
            }
        }

        private bool IsCancelled()
        {
            return cancelled;
        }

        private void DownloadFile(FileRecord file, string targetPath)
        {
            if (IsCancelled())
            {
                return;
            }
            var request = new FileCopyRequest(file, targetPath, overwrite);
            var downloader = new ChunkDownloader(request, bufferPool, threadPool);
            downloader.Completed += new EventHandler<DownloadStatusEventArgs>(OnDownloadCompleted);
            threadPool.QueueWorkItem(downloader);
        }

        private void OnDownloadCompleted(object sender, DownloadStatusEventArgs e)
        {
            if (e.Error == null)
            {
                return;
            }
            // Any failure cancels the whole run. Queued work is cleared, and the IsCancelled
            // checks stop further files from being queued.
            error = e.Error;
            cancelled = true;
            threadPool.ClearWorkItems();
        }

        private void DownloadContainer(IContainer2 container, string targetPath)
        {
            if (IsCancelled())
            {
                return;
            }
            // Trailing spaces and separators are trimmed so that joined paths get exactly one
            // separator. For example, "C:\out\ " becomes "C:\out".
            var targetFolder = targetPath.TrimEnd(' ', Path.DirectorySeparatorChar);
            foreach (IProjectItem child in container.GetChildren())
            {
                if (child is FileRecord)
                {
                    var file = child as FileRecord;
                    // Files go into a subfolder named after the container, which is created on
                    // demand for each file.
                    var folder = EnsureFolder(targetFolder, container.Name);
                    var filePath = folder + Path.DirectorySeparatorChar + child.Name;
                    DownloadFile(file, filePath);
                }
                else if (copySubdirectories && child is BucketFolderItem)
                {
                    var subFolder = child as BucketFolderItem;
                    // When the container's parent is a StorageCan, an empty name is used, so that
                    // container's own name is not added as a folder level.
                    var folderName = container.Parent is StorageCan ? string.Empty : container.Name;
                    var subTarget = EnsureFolder(targetFolder, folderName);
                    DownloadContainer(subFolder, subTarget);
                }
                // Checked after each child, so a failure reported mid-loop stops any further
                // children from being queued.
                if (IsCancelled())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Joins name onto parentPath with a single separator and creates both folders if they are
        /// missing. An empty name gives parentPath plus a trailing separator.
        /// </summary>
        private string EnsureFolder(string parentPath, string name)
        {
            var result = (parentPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ?
                parentPath + name :
                parentPath + Path.DirectorySeparatorChar + name);
            if (!Directory.Exists(parentPath))
            {
                Directory.CreateDirectory(parentPath);
            }
            if (!Directory.Exists(result))
            {
                Directory.CreateDirectory(result);
            }
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // The pools are released only on an explicit Dispose, and only once. base.Dispose
                // always runs in finally, which marks the object disposed.
                if (disposing && !IsDisposed)
                {
                    bufferPool.Dispose();
                    threadPool.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
