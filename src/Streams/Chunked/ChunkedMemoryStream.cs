namespace Streams.Chunked
{
    using System;
    using Buffering2;
    using Events;

    public class ChunkedMemoryStream : BufferedMemoryStream
    {
        /// <summary>
        /// The whole buffer is allocated up front. SetLength(0) makes writes start from an empty
        /// stream.
        /// </summary>
        public ChunkedMemoryStream(int maxBufferSize)
            : base(maxBufferSize, new byte[maxBufferSize])
        {
            this.SetLength(0);
        }

        // Holds at most the maximum buffer size; what does not fit is handed on through DataWritten.
        public override void Write(byte[] buffer, int offset, int count)
        {
            // With a maximum of 100, position 90 and 30 bytes offered, 10 are kept and 20 are
            // handed on.
            int written = Math.Min(count, this.GetMaxBufferSize() - (int)this.Position);
            base.Write(buffer, offset, written);

            if (written < count)
            {
                this.OnDataWritten(new ExcessBytesEventArgs(buffer, offset + written, count - written));
            }
        }
    }
}
