using System;
using System.IO;
using Blocks;

namespace Talrinia.DataBlock
{
    /// <summary>
    /// Serializer for one block type. Each block starts with an int signature and a short version.
    /// </summary>
    public abstract class BlockReaderWriter<T> where T : IBlockHeader
    {
        public abstract int BlockSignature { get; }

        public abstract short CurrentVersion { get; }

        public abstract short[] VersionsSupported { get; }

        public abstract void Write(Stream stream, T obj);

        public abstract void Read(Stream stream, T obj);

        /// <summary>
        /// Always writes CurrentVersion, so CurrentVersion must be in VersionsSupported for output
        /// to read back.
        /// </summary>
        protected void WriteSignatureVersion(BinaryWriter writer, T obj)
        {
            writer.Write(BlockSignature);
            writer.Write(CurrentVersion);
        }

        protected void ReadSignatureVersion(BinaryReader reader, T obj)
        {
            int signature = reader.ReadInt32();
            if (signature != BlockSignature)
            {
                throw new InvalidDataException(string.Format("Block signature {0} is not {1}", signature, BlockSignature));
            }
            short version = reader.ReadInt16();
            // Signature and version are both checked before either is stored on the object.
            if (Array.IndexOf(VersionsSupported, version) < 0)
            {
                throw new InvalidDataException(string.Format("Block version {0} is not supported", version));
            }
            obj.Signature = signature;
            obj.Version = version;
        }

        protected void WriteBytes(BinaryWriter writer, byte[] bytes)
        {
            // A length of -1 marks null. An empty array writes 0 and no bytes, so null and empty
            // stay distinct.
            writer.Write(bytes == null ? -1 : bytes.Length);
            if (bytes != null)
            {
                writer.Write(bytes);
            }
        }

        protected byte[] ReadBytes(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            return length < 0 ? null : reader.ReadBytes(length);
        }
    }
}
