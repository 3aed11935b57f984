/*
 * Serializable header describing a stored block set, with fields for source and target names and
 * ids, hash, label, owner, compression, block size and count, timing, length and offset. Signature
 * and Version start from fixed defaults and can be set. Through IBlockHeader, it reports
 * RegistrationBlockReaderWriter as the type that reads and writes its blocks.
 */
namespace Headers
{
	using System;
	using Talrinia.Shared;
	using App.BlockStorage;
	using Blocks;

	[Serializable]
    public class BlockHeader : IBlockHeader
    {
        /// <summary>
        /// [Serializable] field serialization also stores private fields, so the default signature
        /// and version travel with the header.
        /// </summary>
        int signature = 67704753;

        short version = 1;
		
		public string SourceName;
		public string TargetName;
		public Guid SourceId;
		public Guid TargetId;
        public string Hash;
        public string Label;
        public string Owner;
		public bool IsCompressed;
		public Int32 BlockSize;
		public Int32 BlockCount;
		public DateTime CreatedUtc;
		public DateTime ModifiedUtc;
		public TimeSpan Duration;
		public long Length;
        public Toggles.ToggleState Info;
        public long Offset;
        public DateTime StartedUtc;
		public DateTime EndedUtc;

		public BlockHeader()
		{
		}
		#region IBlockHeader Members

		public int Signature
		{
			get
			{
				return this.signature;
			}
			set
			{
				this.signature = value;
			}
		}

		public short Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}
        /// <summary>
        /// A fixed type that is not stored, so every header reports the same reader/writer.
        /// </summary>
        public Type BlockReaderWriter
        {
            get
            {
				return typeof(RegistrationBlockReaderWriter);
            }
        }
        #endregion
    }
}
