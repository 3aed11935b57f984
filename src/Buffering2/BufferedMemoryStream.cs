/*
 * A MemoryStream base class that stores a maximum buffer size and raises events on disposal, on
 * data writes reported by a subclass, and on changes to that maximum. Close saves the length
 * before the base close disposes the stream, so GetLength and CopyContents still report the
 * written bytes afterwards.
 */
namespace Buffering2
{
    using System;
    using System.IO;
    using Buffers;
    using Events;

    public abstract class BufferedMemoryStream : MemoryStream
    {
        /// <summary>
        /// Only stored, reported and changed here; this class never checks writes against it.
        /// </summary>
        private int maxBufferSize;
        private int actualLength;
        private bool isClosed = false;
        private bool isDisposed = false;

        private EventHandler disposedHandler;
        private EventHandler<ExcessBytesEventArgs> dataWrittenHandler;
        private EventHandler<MaxBufferSizeChangedEventArgs> capacityChangedHandler;

        public BufferedMemoryStream(int maxBufferSize)
        {
            this.maxBufferSize = maxBufferSize;
        }

        /// <summary>
        /// Because publiclyVisible is true, GetBuffer works on the supplied array; the stream's
        /// Length starts at buffer.Length and it cannot grow past that array.
        /// </summary>
        public BufferedMemoryStream(int maxBufferSize, byte[] buffer) :
            base(buffer, 0, buffer.Length, true, true)
        {
            this.maxBufferSize = maxBufferSize;
        }

        public bool IsClosed()
        {
            return this.isClosed;
        }

        public int GetLength()
        {
            // Length throws once a MemoryStream is closed, so a closed stream answers from the
            // value Close saved: write 10 bytes, close, and this still returns 10.
            if (this.isClosed)
            {
                return this.actualLength;
            }

            return (int)this.Length;
        }

        public byte[] CopyContents()
        {
            // Copies only the first GetLength bytes, since the underlying buffer can be larger
            // than the written data.
            byte[] response = new byte[this.GetLength()];
            Array.Copy(this.GetBuffer(), response, this.GetLength());

            return response;
        }

        public event EventHandler Disposed
        {
            add { this.disposedHandler += value; }
            remove { this.disposedHandler -= value; }
        }

        protected void OnDisposed(EventArgs e)
        {
            if (this.disposedHandler != null)
            {
                this.disposedHandler(this, e);
            }
        }

        // Remembers the length of the stream before it is closed.
        public override void Close()
        {
            // The guard stops a second Close from reading Length, which would throw on a closed
            // stream.
            if (!this.isClosed)
            {
                this.actualLength = (int)this.Length;
                this.isClosed = true;
            }

            base.Close();
        }

        // Raises the Disposed event once, after the stream has been disposed.
        protected override void Dispose(bool disposing)
        {
            // Close and Dispose both reach here, and the flag keeps Disposed from firing more than
            // once.
            base.Dispose(disposing);

            if (!this.isDisposed)
            {
                this.isDisposed = true;
                this.OnDisposed(EventArgs.Empty);
            }
        }

        public event EventHandler<ExcessBytesEventArgs> DataWritten
        {
            add { this.dataWrittenHandler += value; }
            remove { this.dataWrittenHandler -= value; }
        }

        protected void OnDataWritten(ExcessBytesEventArgs e)
        {
            if (this.dataWrittenHandler != null)
            {
                this.dataWrittenHandler(this, e);
            }
        }

        public event EventHandler<MaxBufferSizeChangedEventArgs> CapacityChanged
        {
            add { this.capacityChangedHandler += value; }
            remove { this.capacityChangedHandler -= value; }
        }

        protected void OnCapacityChanged(MaxBufferSizeChangedEventArgs e)
        {
            if (this.capacityChangedHandler != null)
            {
                this.capacityChangedHandler(this, e);
            }
        }

        public int GetMaxBufferSize()
        {
            return this.maxBufferSize;
        }

        protected void ChangeMaxBufferSize(int newSize)
        {
            // Built before the field changes, so handlers get both the old size and newSize.
            MaxBufferSizeChangedEventArgs e = new MaxBufferSizeChangedEventArgs(this.maxBufferSize, newSize);
            this.maxBufferSize = newSize;

            this.OnCapacityChanged(e);
        }
    }
}
