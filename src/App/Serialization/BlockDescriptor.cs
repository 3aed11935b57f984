using System;
using Blocks;

namespace App.Serialization
{
    /// <summary>
    /// Block header whose reading and writing are handled by the type that BlockReaderWriter
    /// returns.
    /// </summary>
    public class BlockDescriptor : IBlockHeader
    {
        /// <summary>
        /// The signature defaults to 67704831 and the version to 1 until they are set.
        /// </summary>
        private int signature = 67704831;
        private short version = 1;

        public byte[] PrimaryData;
        public byte[] SecondaryData;

        public int Signature
        {
            get { return signature; }
            set { signature = value; }
        }

        public short Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Always returns ObjectBlockSerializer, whatever Signature or Version hold.
        /// </summary>
        public Type BlockReaderWriter
        {
            get { return typeof(App.Blocks.ObjectBlockSerializer); }
        }
    }
}
