namespace ew
{
    public delegate void RequestHandler(byte[] data);
}
