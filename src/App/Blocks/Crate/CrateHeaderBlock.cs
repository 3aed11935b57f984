using System;
using System.IO;
using Blocks;
using Talrinia.DataBlock;

namespace App.Blocks.Crate
{
    /// <summary>
    /// Header stored for a folder item. BlockReaderWriter names the type that serializes it.
    /// </summary>
    public class CrateHeaderBlock : IBlockHeader
    {
        /// <summary>
        /// Must equal CrateHeaderBlockReaderWriter.BlockSignature for the header to be recognized.
        /// </summary>
        private int signature = 67704792;
        private short version = 1;

        public Guid CrateId;
        public Guid CanId;
        public string CrateName;
        public string CrateDescription;
        public string CanName;
        public string ObjectKey;
        public string Checksum;
        public DateTime CreatedUtc;
        public DateTime ModifiedUtc;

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

        public Type BlockReaderWriter
        {
            get { return typeof(CrateHeaderBlockReaderWriter); }
        }
    }

    /// <summary>
    /// Layout: signature and version, then two raw 16-byte Guids, five length-prefixed strings and
    /// two Int64 DateTime values. Read mirrors Write field for field.
    /// </summary>
    internal class CrateHeaderBlockReaderWriter : BlockReaderWriter<CrateHeaderBlock>
    {
        public override int BlockSignature
        {
            get { return 67704792; }
        }

        public override short CurrentVersion
        {
            get { return 1; }
        }

        public override short[] VersionsSupported
        {
            get { return new short[1] {1}; }
        }

        public override void Write(Stream stream, CrateHeaderBlock obj)
        {
            // Disposing the writer closes the caller's stream as well.
            using (var binaryWriter = new BinaryWriter(stream))
            {
                WriteSignatureVersion(binaryWriter, obj);
                binaryWriter.Write(obj.CrateId.ToByteArray());
                binaryWriter.Write(obj.CanId.ToByteArray());
                // BinaryWriter throws on null strings, so all five string fields need values
                // before Write.
                binaryWriter.Write(obj.CrateName);
                binaryWriter.Write(obj.CrateDescription);
                binaryWriter.Write(obj.CanName);
                binaryWriter.Write(obj.ObjectKey);
                binaryWriter.Write(obj.Checksum);
                // ToBinary preserves the DateTimeKind, which FromBinary restores on read.
                binaryWriter.Write(obj.CreatedUtc.ToBinary());
                binaryWriter.Write(obj.ModifiedUtc.ToBinary());
            }
        }

        public override void Read(Stream stream, CrateHeaderBlock obj)
        {
            using (var binaryReader = new BinaryReader(stream))
            {
                ReadSignatureVersion(binaryReader, obj);
                obj.CrateId = new Guid(binaryReader.ReadBytes(16));
                obj.CanId = new Guid(binaryReader.ReadBytes(16));
                obj.CrateName = binaryReader.ReadString();
                obj.CrateDescription = binaryReader.ReadString();
                obj.CanName = binaryReader.ReadString();
                obj.ObjectKey = binaryReader.ReadString();
                obj.Checksum = binaryReader.ReadString();
                obj.CreatedUtc = DateTime.FromBinary(binaryReader.ReadInt64());
                obj.ModifiedUtc = DateTime.FromBinary(binaryReader.ReadInt64());
            }
        }
    }
}
