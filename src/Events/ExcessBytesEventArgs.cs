namespace Events
{
    using System;

    /// <summary>
    /// Covers Count bytes starting at Offset in Buffer. Buffer is the caller's array, not a copy.
    /// </summary>
    public class ExcessBytesEventArgs : EventArgs
    {
        private byte[] buffer;
        private int offset;
        private int count;

        public ExcessBytesEventArgs(byte[] buffer, int offset, int count)
        {
            this.buffer = buffer;
            this.offset = offset;
            this.count = count;
        }

        public byte[] Buffer
        {
            get { return this.buffer; }
        }

        public int Offset
        {
            get { return this.offset; }
        }

        public int Count
        {
            get { return this.count; }
        }
    }
}
