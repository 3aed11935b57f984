using System.IO;
using Talrinia.DataBlock;
using App.Serialization;

namespace App.Blocks
{
    internal class ObjectBlockSerializer : BlockReaderWriter<BlockDescriptor>
    {
        public ObjectBlockSerializer()
        {
        }

        public override int BlockSignature
        {
            get { return 67704831; }
        }

        public override short CurrentVersion
        {
            get { return 1; }
        }

        public override short[] VersionsSupported
        {
            get { return new short[1] {1}; }
        }

        public override void Write(Stream stream, BlockDescriptor obj)
        {
            using (var binaryWriter = new BinaryWriter(stream))
            {
                WriteSignatureVersion(binaryWriter, obj);
                WriteBytes(binaryWriter, obj.PrimaryData);
                WriteBytes(binaryWriter, obj.SecondaryData);
            }
        }

        public override void Read(Stream stream, BlockDescriptor obj)
        {
            using (var binaryReader = new BinaryReader(stream))
            {
                ReadSignatureVersion(binaryReader, obj);
                obj.PrimaryData = ReadBytes(binaryReader);
                obj.SecondaryData = ReadBytes(binaryReader);
            }
        }
    }
}
