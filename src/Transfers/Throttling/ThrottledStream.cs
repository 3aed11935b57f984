namespace Transfers.Throttling
{
    using System;
    using Buffers;
    using EventPayloads;
    using Streams.Growing;

    // TransferThrottle's stream: holds up to maxBytes, starting with room for initialBytes bytes.
    public class ThrottledStream : AutoGrowMemoryStream
    {
        /// <summary>
        /// Follows the capacity reported through CapacityChanged, so it drops to 0 when the stream
        /// is disposed.
        /// </summary>
        private int heldBytes;

        public ThrottledStream(int maxBytes, int initialBytes)
            : base(maxBytes)
        {
            // Subscribed before Reserve, so the initial growth is counted as held.
            this.CapacityChanged += new EventHandler<MaxBufferSizeChangedEventArgs>(this.OnHeldChanged);
            this.Reserve(initialBytes);
        }

        public event EventHandler<EmptyEventArgs> HeldBytesChanged;

        public event EventHandler Closed;

        public int GetHeldBytes()
        {
            return this.heldBytes;
        }

        private void OnHeldChanged(object sender, MaxBufferSizeChangedEventArgs e)
        {
            this.heldBytes = e.NewSize;
            if (this.HeldBytesChanged != null)
            {
                this.HeldBytesChanged(this, new EmptyEventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Captured before base disposal, which makes the stream unreadable. Closed then fires
            // once, only for a stream that was still open.
            bool open = this.CanRead;
            base.Dispose(disposing);

            if (disposing && open && this.Closed != null)
            {
                this.Closed(this, EventArgs.Empty);
            }
        }
    }
}
