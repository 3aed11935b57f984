namespace Blocks
{
    /// <summary>
    /// Header data for a block, plus the type used to read and write it.
    /// </summary>
    public interface IBlockHeader
    {
        int Signature { get; set; }
        short Version { get; set; }

        // Type of block reader writer.
        System.Type BlockReaderWriter { get; }
    }
}
