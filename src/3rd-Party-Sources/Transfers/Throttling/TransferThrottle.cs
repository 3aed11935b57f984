namespace Transfers.Throttling
{
    public class TransferThrottle : Disposal2.DisposableBase
    {
        private int maxTotalBytes;

        private int maxBytesPerStream;

        private System.Collections.Generic.List<ef.kc> streams;

        private System.Threading.ManualResetEvent streamReleased;

        private object syncRoot = new object();

        public TransferThrottle(int maxTotalBytes, int maxBytesPerStream)
        {
            this.maxTotalBytes = maxTotalBytes;
            this.maxBytesPerStream = maxBytesPerStream;
            streams = new System.Collections.Generic.List<ef.kc>();
            streamReleased = new System.Threading.ManualResetEvent(false);
        }

        public ef.kc AcquireStream(int streamArgument)
        {
            while (true)
            {
                streamReleased.Reset();
                ef.kc stream = TryCreateStream(streamArgument);
                if (stream != null)
                {
                    return stream;
                }

                streamReleased.WaitOne();
            }
        }

        private ef.kc TryCreateStream(int streamArgument)
        {
            int usedBytes;
            ef.kc stream;
            object syncObject;
            System.Threading.Monitor.Enter(syncObject = syncRoot);
            try
            {
                usedBytes = 0;
                foreach (ef.kc existing in streams)
                {
                    usedBytes += existing.aqe();
                }

                if (usedBytes + maxBytesPerStream <= maxTotalBytes)
                {
                    stream = new ef.kc(maxBytesPerStream, streamArgument);
                    stream.dri += new System.EventHandler<EventPayloads.EmptyEventArgs>(OnStreamChanged);
                    stream.drj += new System.EventHandler(OnStreamClosed);
                    streams.Add(stream);
                    return stream;
                }

                return null;
            }
            finally
            {
                System.Threading.Monitor.Exit(syncObject);
            }
        }

        private void OnStreamClosed(object sender, System.EventArgs e)
        {
            try
            {
                object syncObject;
                System.Threading.Monitor.Enter(syncObject = syncRoot);
                try
                {
                    streams.Remove((ef.kc)sender);
                }
                finally
                {
                    System.Threading.Monitor.Exit(syncObject);
                }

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
