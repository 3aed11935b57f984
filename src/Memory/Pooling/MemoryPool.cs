namespace Memory.Pooling
{
    using System.Threading;
    using Buffers;
    using Disposal2;

    // Accounts for the bytes that buffers hold; a request waits until the pool has room for it.
    public class MemoryPool : DisposableBase
    {
        private int totalBytes;
        private int usedBytes;
        private object syncRoot = new object();

        public MemoryPool(int totalBytes)
        {
            this.totalBytes = totalBytes;
        }

        /// <summary>
        /// Blocks until the request fits. For example, with 100 total and 70 in use, Acquire(40)
        /// waits until at least 10 bytes are released.
        /// </summary>
        public void Acquire(int bytes)
        {
            // A request larger than the whole pool could never fit and would wait forever, so it
            // throws instead.
            if (bytes > this.totalBytes)
            {
                throw new MemoryLimitException(this.totalBytes, bytes);
            }

            lock (this.syncRoot)
            {
                while (this.usedBytes + bytes > this.totalBytes)
                {
                    Monitor.Wait(this.syncRoot);
                }

                this.usedBytes += bytes;
            }
        }

        /// <summary>
        /// Callers must release only what they acquired, since nothing here checks that usedBytes
        /// stays at or above zero.
        /// </summary>
        public void Release(int bytes)
        {
            lock (this.syncRoot)
            {
                this.usedBytes -= bytes;
                Monitor.PulseAll(this.syncRoot);
            }
        }

        public void OnCapacityChanged(object sender, MaxBufferSizeChangedEventArgs e)
        {
            // Growth acquires the difference and may block, and shrinking releases it. Going from
            // 4096 to 6144 acquires 2048.
            if (e.NewSize > e.OldSize)
            {
                this.Acquire(e.NewSize - e.OldSize);
            }
            else
            {
                this.Release(e.OldSize - e.NewSize);
            }
        }
    }
}
