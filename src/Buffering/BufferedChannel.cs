/*
 * Builds the upload buffer as a memory stream that grows up to the configured maximum buffer size.
 */
namespace Buffering
{
	using System;
    using Buffers;
    using Uploads;
	using Streams.Growing;
	using Buffering2;

	public class BufferedChannel : UploadRequestBase
	{
		public BufferedChannel(int maxBufferSize, RequestHandler requestHandler)
			: base(maxBufferSize, requestHandler)
		{
		}

		protected override BufferedMemoryStream CreateBuffer()
		{
			AutoGrowMemoryStream stream = new AutoGrowMemoryStream(this.MaxBufferSize);
            // The memory manager's handler is attached before the stream is returned, so it sees
            // every capacity change made after creation.
            stream.CapacityChanged += new EventHandler<MaxBufferSizeChangedEventArgs>(this.GetMemoryManager().OnCapacityChanged);
			return stream;
		}

	}
}
