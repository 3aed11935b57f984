namespace ef
{
    using System;
    using Buffers;
    using EventPayloads;
    using Streams.Growing;

    // TransferThrottle's stream: holds up to maxBytes, starting with room for streamArgument bytes.
    public class kc : AutoGrowMemoryStream
    {
        private int heldBytes;

        public kc(int maxBytes, int streamArgument)
            : base(maxBytes)
        {
            this.CapacityChanged += new EventHandler<MaxBufferSizeChangedEventArgs>(this.OnHeldChanged);
            this.Reserve(streamArgument);
        }

        public event EventHandler<EmptyEventArgs> dri;

        public event EventHandler drj;

        public int aqe()
        {
            return this.heldBytes;
        }

        private void OnHeldChanged(object sender, MaxBufferSizeChangedEventArgs e)
        {
            this.heldBytes = e.NewSize;
            if (this.dri != null)
            {
                this.dri(this, new EmptyEventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            bool open = this.CanRead;
            base.Dispose(disposing);

            if (disposing && open && this.drj != null)
            {
                this.drj(this, EventArgs.Empty);
            }
        }
    }
}
