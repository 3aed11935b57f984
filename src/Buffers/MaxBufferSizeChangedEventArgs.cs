namespace Buffers
{
    using System;

    /// <summary>
    /// Describes a buffer size change. For example, going from 4096 to 8192 gives a growth of
    /// NewSize - OldSize = 4096.
    /// </summary>
    public class MaxBufferSizeChangedEventArgs : EventArgs
    {
        private int oldSize;
        private int newSize;

        public MaxBufferSizeChangedEventArgs(int oldSize, int newSize)
        {
            this.oldSize = oldSize;
            this.newSize = newSize;
        }

        public int OldSize
        {
            get { return this.oldSize; }
        }

        public int NewSize
        {
            get { return this.newSize; }
        }
    }
}
