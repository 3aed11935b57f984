/*
 * Serializes an object header block to a binary stream and back by writing the inherited signature
 * and version, then six length-prefixed strings. Write and Read delegate to WriteBody and
 * ReadBody, which must keep the same field order so that each field reads back into its matching
 * property.
 */
namespace BlockStorage {
    using App.Blocks.Object;
    using Talrinia.DataBlock;
    using System;
    using System.IO;

    internal class DataBlockSerializer : BlockReaderWriter<ObjectHeaderBlock> {
        public override int BlockSignature {
            get {
                return 0x1A6B90D1;
            }
        }
        public override short CurrentVersion {
            get {
                return 1;
            }
        }
        public override short[] VersionsSupported {
            get {
                return new short[] { 1 };
            }
        }
        public override void Write(Stream stream, ObjectHeaderBlock header) {
            // Disposing the BinaryWriter also closes the stream, so callers that need to keep
            // using the stream should call WriteBody with their own writer.
            using (BinaryWriter writer = new BinaryWriter(stream)) {
                WriteBody(writer, header);
            }
        }
        public void WriteBody(BinaryWriter writer, ObjectHeaderBlock header) {
            WriteSignatureVersion(writer, header);
            // Ids are written in their default hyphenated text form, which the Guid string
            // constructor in ReadBody parses back.
            writer.Write(header.ObjectId.ToString());
            writer.Write(header.CrateId.ToString());
            writer.Write(header.CrateName);
            writer.Write(header.CanName);
            writer.Write(header.ContentType);
            writer.Write(header.ETag);
        }
        public override void Read(Stream stream, ObjectHeaderBlock header) {
            // Disposing the reader closes the stream as well.
            using (BinaryReader reader = new BinaryReader(stream)) {
                ReadBody(reader, header);
            }
        }
        public void ReadBody(BinaryReader reader, ObjectHeaderBlock header) {
            ReadSignatureVersion(reader, header);
            header.ObjectId = new Guid(reader.ReadString());
            header.CrateId = new Guid(reader.ReadString());
            header.CrateName = reader.ReadString();
            header.CanName = reader.ReadString();
            header.ContentType = reader.ReadString();
            header.ETag = reader.ReadString();
        }
    }
}
