namespace BinaryPayloads
{
    using System.Collections;

    public class MetadataBlob
    {
        private byte[] data;

        public MetadataBlob(byte[] data, IDictionary metadata)
        {
            this.data = data;
        }

        /// <summary>
        /// Returns the constructor's array itself, not a copy, so changes to it are shared.
        /// </summary>
        public byte[] GetData()
        {
            return data;
        }
    }
}
