namespace Uploads
{
    /// <summary>
    /// Receives the bytes of one full buffer, or of the last one when the upload stream is
    /// disposed.
    /// </summary>
    public delegate void RequestHandler(byte[] data);
}
