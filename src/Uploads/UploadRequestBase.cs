namespace Uploads
{
    using System;
    using System.IO;
    using App.Limits;
    using Buffering2;
    using Events;
    using Memory.Pooling;

    // A write-only stream that fills buffers from CreateBuffer() and hands the contents of each full
    // buffer, and of the last one when it is closed, to its request handler.
    public abstract class UploadRequestBase : Stream
    {
        /// <summary>
        /// One pool shared by every upload stream, sized once when the type initializes.
        /// </summary>
        private static MemoryPool memoryManager = new MemoryPool(SizeLimits.MaxMemoryBufferBytes());

        private int maxBufferSize;
        private RequestHandler requestHandler;
        private BufferedMemoryStream buffer;
        private ExcessBytesEventArgs excess;

        protected UploadRequestBase(int maxBufferSize, RequestHandler requestHandler)
        {
            this.maxBufferSize = maxBufferSize;
            this.requestHandler = requestHandler;
        }

        public int MaxBufferSize
        {
            get { return this.maxBufferSize; }
        }

        public MemoryPool GetMemoryManager()
        {
            return memoryManager;
        }

        protected abstract BufferedMemoryStream CreateBuffer();

        public override void Write(byte[] data, int offset, int count)
        {
            // Each pass fills one buffer. Overflow comes back through DataWritten, the full buffer
            // is handed on, and the rest goes to a new buffer. With a maximum of 100, writing 250
            // hands on two buffers and keeps 50.
            while (count > 0)
            {
                if (this.buffer == null)
                {
                    this.buffer = this.CreateBuffer();
                    this.buffer.DataWritten += new EventHandler<ExcessBytesEventArgs>(this.OnDataWritten);
                }

                // Cleared before each write so overflow from an earlier pass is not taken as new.
                this.excess = null;
                this.buffer.Write(data, offset, count);

                // No DataWritten means everything fit. A write that exactly fills the buffer keeps
                // it until the next write or disposal.
                if (this.excess == null)
                {
                    return;
                }

                this.HandOn();
                data = this.excess.Buffer;
                offset = this.excess.Offset;
                count = this.excess.Count;
            }
        }

        private void OnDataWritten(object sender, ExcessBytesEventArgs e)
        {
            this.excess = e;
        }

        private void HandOn()
        {
            // The field is cleared before the handler runs. If the handler throws, a later write
            // starts a fresh buffer and Dispose does not hand the same one on again.
            BufferedMemoryStream full = this.buffer;
            this.buffer = null;
            full.Close();
            this.requestHandler(full.CopyContents());
        }

        /// <summary>
        /// The last partial buffer is handed on only on explicit disposal. If nothing was written,
        /// the handler is never called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this.buffer != null)
                {
                    this.HandOn();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Does nothing. Data leaves only when a buffer fills or the stream is disposed.
        /// </summary>
        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
