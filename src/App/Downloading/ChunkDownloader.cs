using System;
using System.IO;
using App.Events;
using App.Limits;
using App.Serialization;
using Files.Copy;
using Keys;
using ManagedThreading;
using Memory.Pooling;
using Talrinia.DataBlock;
using Tasks;

namespace App.Downloading
{
    // Restores a file from its content chunks, one chunk per work item on the thread pool,
    // then checks the file against its record.
    public class ChunkDownloader : ITask
    {
        private FileCopyRequest request;
        private MemoryPool bufferPool;
        private ManagedThreadPool threadPool;
        private int nextChunk;
        private bool cancelled;

        public event EventHandler<DownloadStatusEventArgs> Completed;

        public ChunkDownloader(FileCopyRequest request, MemoryPool bufferPool, ManagedThreadPool threadPool)
        {
            this.request = request;
            this.bufferPool = bufferPool;
            this.threadPool = threadPool;
        }

        public bool IsCancelled
        {
            get { return cancelled; }
        }

        /// <summary>
        /// Runs one step per call. The first call prepares the target, each call appends one chunk
        /// and requeues this task, and the call after the last chunk verifies the file. Completed
        /// gets null on success or skip, otherwise the exception.
        /// </summary>
        public void Start()
        {
            try
            {
                // Only the first step touches the target. An existing file is kept unless
                // Overwrite is set; otherwise File.Create truncates it to empty so chunks can be
                // appended.
                if (nextChunk == 0)
                {
                    if (File.Exists(request.TargetPath) && !request.Overwrite)
                    {
                        OnCompleted(null);
                        return;
                    }
                    File.Create(request.TargetPath).Close();
                }
                int chunkSize = SizeLimits.MaxAmazonObjectBytes();
                // Ceiling division: a 25-byte file with 10-byte chunks needs (25 + 9) / 10 = 3
                // chunks. A zero-length file needs none and goes straight to verification.
                if (nextChunk < (request.File.Size + chunkSize - 1) / chunkSize)
                {
                    // The index advances before requeueing, so the next step fetches the following
                    // chunk.
                    DownloadChunk(nextChunk++, chunkSize);
                    threadPool.QueueWorkItem(this);
                    return;
                }
                request.File.VerifyFileAgainstMetadata(request.TargetPath);
                OnCompleted(null);
            }
            catch (Exception ex)
            {
                OnCompleted(ex);
            }
        }

        public void Stop()
        {
            cancelled = true;
        }

        private void DownloadChunk(int index, int chunkSize)
        {
            var can = request.File.ParentCan;
            // Chunk keys are the item prefix plus an eight-digit zero-padded index; index 12
            // becomes "00000012".
            string key = ObjectKey.BuildFileItemPrefix(request.File.ItemKey) + index.ToString("D8");
            // The reservation is released in finally even when the read or the append throws.
            bufferPool.Acquire(chunkSize);
            try
            {
                BlockDescriptor block = new ObjectReaderWriter<BlockDescriptor>(can, key, can.CreateCipher()).Read();
                // Append mode depends on chunks being written in index order.
                using (var output = new FileStream(request.TargetPath, FileMode.Append, FileAccess.Write))
                {
                    output.Write(block.PrimaryData, 0, block.PrimaryData.Length);
                }
            }
            finally
            {
                bufferPool.Release(chunkSize);
            }
        }

        private void OnCompleted(Exception error)
        {
            if (Completed != null)
            {
                Completed(this, new DownloadStatusEventArgs(error));
            }
        }
    }
}
