namespace Streams.Growing
{
    using System;
    using Buffering2;
    using Buffers;
    using Events;

    public class AutoGrowMemoryStream : BufferedMemoryStream
    {
        public AutoGrowMemoryStream(int maxBufferSize)
            : base(maxBufferSize)
        {
        }

        // Grows up to the maximum buffer size; what does not fit is handed on through DataWritten.
        public override void Write(byte[] buffer, int offset, int count)
        {
            // Max(0, ...) keeps the count from going negative when the position is past the
            // maximum. In that case the whole write is excess.
            int written = Math.Min(count, Math.Max(0, this.GetMaxBufferSize() - (int)this.Position));
            this.Reserve((int)this.Position + written);
            base.Write(buffer, offset, written);

            if (written < count)
            {
                this.OnDataWritten(new ExcessBytesEventArgs(buffer, offset + written, count - written));
            }
        }

        /// <summary>
        /// Capacity doubles, capped at the maximum. For example, 1000 held and 1500 needed gives
        /// 2000. Handlers are told before Capacity changes.
        /// </summary>
        protected void Reserve(int length)
        {
            if (length > this.Capacity)
            {
                int grown = Math.Min(this.GetMaxBufferSize(), Math.Max(length, this.Capacity * 2));
                this.OnCapacityChanged(new MaxBufferSizeChangedEventArgs(this.Capacity, grown));
                this.Capacity = grown;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Reports the drop to zero before base disposal. CanRead keeps a stream that can no
            // longer be read from reporting it.
            if (disposing && this.CanRead && this.Capacity > 0)
            {
                this.OnCapacityChanged(new MaxBufferSizeChangedEventArgs(this.Capacity, 0));
            }

            base.Dispose(disposing);
        }
    }
}
