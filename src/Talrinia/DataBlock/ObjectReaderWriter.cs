using System;
using System.IO;
using System.Security.Cryptography;
using Blocks;
using Storage;

namespace Talrinia.DataBlock
{
    /// <summary>
    /// Stored layout is the IV (BlockSize / 8 bytes, 16 for AES) followed by the ciphertext of the
    /// serialized block.
    /// </summary>
    public class ObjectReaderWriter<T> where T : IBlockHeader, new()
    {
        private StorageCan can;
        private string key;
        private SymmetricAlgorithm cipher;

        public ObjectReaderWriter(StorageCan can, string key, SymmetricAlgorithm cipher)
        {
            this.can = can;
            this.key = key;
            this.cipher = cipher;
        }

        public T Read()
        {
            byte[] data = can.GetDataStore().ObjectRead(can.ParentCrate.GetBucketName(), key);
            // Read sets cipher.IV, so one cipher instance must not serve two calls at once.
            byte[] iv = new byte[cipher.BlockSize / 8];
            // Data shorter than the IV makes Array.Copy throw.
            Array.Copy(data, iv, iv.Length);
            cipher.IV = iv;
            byte[] plain;
            using (ICryptoTransform decryptor = cipher.CreateDecryptor())
            {
                plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
            }
            T obj = new T();
            CreateSerializer(obj).Read(new MemoryStream(plain), obj);
            return obj;
        }

        public void Write(T obj)
        {
            var stream = new MemoryStream();
            CreateSerializer(obj).Write(stream, obj);
            byte[] plain = stream.ToArray();
            // A fresh IV on every write, so writing the same object twice gives different stored
            // bytes.
            cipher.GenerateIV();
            byte[] data;
            using (ICryptoTransform encryptor = cipher.CreateEncryptor())
            {
                byte[] enciphered = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                // For example, a 16-byte IV and 48 bytes of ciphertext give 64 stored bytes.
                data = new byte[cipher.IV.Length + enciphered.Length];
                cipher.IV.CopyTo(data, 0);
                enciphered.CopyTo(data, cipher.IV.Length);
            }
            can.GetDataStore().ObjectWrite(can.ParentCrate.GetBucketName(), key, data);
        }

        private static BlockReaderWriter<T> CreateSerializer(T obj)
        {
            // The serializer type comes from the block's BlockReaderWriter property. Passing true
            // allows a non-public constructor.
            return (BlockReaderWriter<T>)Activator.CreateInstance(obj.BlockReaderWriter, true);
        }
    }
}
