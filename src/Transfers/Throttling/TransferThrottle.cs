/*
 * Limits how many bytes all open ThrottledStreams may hold together. AcquireStream admits a new
 * stream only when the bytes currently held plus one stream's maximum fit under the total;
 * otherwise it blocks on streamReleased. A stream that changes its held bytes or closes sets that
 * event, so waiters check again. Closed streams are removed from the list.
 */
namespace Transfers.Throttling
{
    public class TransferThrottle : Disposal2.DisposableBase
    {
        private int maxTotalBytes;

        private int maxBytesPerStream;

        private System.Collections.Generic.List<ThrottledStream> streams;

        private System.Threading.ManualResetEvent streamReleased;

        private object syncRoot = new object();

        public TransferThrottle(int maxTotalBytes, int maxBytesPerStream)
        {
            this.maxTotalBytes = maxTotalBytes;
            this.maxBytesPerStream = maxBytesPerStream;
            streams = new System.Collections.Generic.List<ThrottledStream>();
            streamReleased = new System.Threading.ManualResetEvent(false);
        }

        /// <summary>
        /// Reset comes before the attempt, so if another thread calls Set after a failed check, the
        /// event stays signalled and WaitOne returns at once instead of missing it. Example: with a
        /// total of 100, 40 per stream and two streams holding 40 each, 80 + 40 &gt; 100, so the
        /// caller waits until a stream closes or holds less.
        /// </summary>
        public ThrottledStream AcquireStream(int initialBytes)
        {
            while (true)
            {
                streamReleased.Reset();
                ThrottledStream stream = TryCreateStream(initialBytes);
                if (stream != null)
                {
                    return stream;
                }

                streamReleased.WaitOne();
            }
        }

        private ThrottledStream TryCreateStream(int initialBytes)
        {
            int usedBytes;
            ThrottledStream stream;
            lock (syncRoot)
            {
                usedBytes = 0;
                foreach (ThrottledStream existing in streams)
                {
                    usedBytes += existing.GetHeldBytes();
                }

                // Admission counts the full per-stream maximum, not initialBytes.
                if (usedBytes + maxBytesPerStream <= maxTotalBytes)
                {
                    stream = new ThrottledStream(maxBytesPerStream, initialBytes);
                    stream.HeldBytesChanged += new System.EventHandler<EventPayloads.EmptyEventArgs>(OnStreamChanged);
                    stream.Closed += new System.EventHandler(OnStreamClosed);
                    streams.Add(stream);
                    return stream;
                }

                return null;
            }
        }

        private void OnStreamClosed(object sender, System.EventArgs e)
        {
            try
            {
                lock (syncRoot)
                {
                    streams.Remove((ThrottledStream)sender);
                }

                // Set runs outside the lock; the empty catch also absorbs the exception thrown
                // when setting an event that Dispose has already closed.
                streamReleased.Set();
            }
            catch
            {
            }
        }

        private void OnStreamChanged(object sender, EventPayloads.EmptyEventArgs e)
        {
            try
            {
                streamReleased.Set();
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing && streamReleased != null)
                {
                    streamReleased.Close();
                }
            }

            base.Dispose(disposing);
        }
    }
}
