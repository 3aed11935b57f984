namespace App.Blocks.Object {
    using System;

    /// <summary>
    /// Object item header. It names DataBlockSerializer as its serializer instead of a dedicated
    /// reader/writer.
    /// </summary>
    public class ObjectHeaderBlock : global::Blocks.IBlockHeader {
        /// <summary>
        /// Signature and Version are settable, so these defaults hold only until something assigns
        /// them.
        /// </summary>
        private int signature = 0x1A6B90D1;
        private short version = 1;

        public Guid ObjectId;
        public Guid CrateId;
        public string CrateName;
        public string CanName;
        public string ContentType;
        public string ETag;

        public int Signature {
            get {
                return signature;
            }
            set {
                signature = value;
            }
        }
        public short Version {
            get {
                return version;
            }
            set {
                version = value;
            }
        }
        public Type BlockReaderWriter {
            get {
                return typeof(global::BlockStorage.DataBlockSerializer);
            }
        }
    }
}
