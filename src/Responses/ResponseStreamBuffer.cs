/*
 * An upload request whose CreateBuffer override supplies a new ChunkedMemoryStream limited to
 * MaxBufferSize, leaving all other behaviour to its base class.
 */
namespace Responses
{
    using Buffering2;
    using Streams.Chunked;
    using Uploads;

    public class ResponseStreamBuffer : UploadRequestBase
    {
        public ResponseStreamBuffer(int maxBufferSize, RequestHandler requestHandler) :
            base(maxBufferSize, requestHandler)
        {
        }

        protected override BufferedMemoryStream CreateBuffer()
        {
            return new ChunkedMemoryStream(this.MaxBufferSize);
        }
    }
}
