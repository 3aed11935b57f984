namespace App.BlockStorage
{
	using System;
	using System.IO;
	using Headers;
	using Talrinia.DataBlock;

	/// <summary>
	/// Serializes a BlockHeader as its signature and version, then a fixed run of fields. Read must
	/// consume the fields in exactly the order Write emits them, because the stream carries no
	/// field names.
	/// </summary>
	internal class RegistrationBlockReaderWriter : BlockReaderWriter<BlockHeader>
	{
		public override int BlockSignature
		{
			get { return 67704753; }
		}

		public override short CurrentVersion
		{
			get { return 1; }
		}

		public override short[] VersionsSupported
		{
			get { return new short[1] { 1 }; }
		}

		/// <summary>
		/// This field order is the stored layout. Adding, removing or reordering a field changes
		/// what Read expects.
		/// </summary>
		public override void Write(Stream stream, BlockHeader header)
		{
			// Disposing the BinaryWriter also closes the stream passed in.
			using (var writer = new BinaryWriter(stream))
			{
				WriteSignatureVersion(writer, header);
				// BinaryWriter throws on a null string, so every string field must be set before
				// writing.
				writer.Write(header.SourceName);
				writer.Write(header.TargetName);
				// Guids go out as raw 16 bytes with no length prefix, which is why Read takes
				// exactly 16.
				writer.Write(header.SourceId.ToByteArray());
				writer.Write(header.TargetId.ToByteArray());
				writer.Write(header.Hash);
				writer.Write(header.Label);
				writer.Write(header.Owner);
				writer.Write(header.IsCompressed);
				writer.Write(header.BlockSize);
				writer.Write(header.BlockCount);
				// ToBinary keeps the DateTimeKind with the ticks, so FromBinary restores the same
				// kind.
				writer.Write(header.CreatedUtc.ToBinary());
				writer.Write(header.ModifiedUtc.ToBinary());
				writer.Write(header.Duration.Ticks);
				writer.Write(header.Length);
				// Info is stored in 16 bits and cast back to ToggleState on read.
				writer.Write((short)header.Info);
				writer.Write(header.Offset);
				writer.Write(header.StartedUtc.ToBinary());
				writer.Write(header.EndedUtc.ToBinary());
			}
		}

		public override void Read(Stream stream, BlockHeader header)
		{
			using (var reader = new BinaryReader(stream))
			{
				ReadSignatureVersion(reader, header);
				header.SourceName = reader.ReadString();
				header.TargetName = reader.ReadString();
				header.SourceId = new Guid(reader.ReadBytes(16));
				header.TargetId = new Guid(reader.ReadBytes(16));
				header.Hash = reader.ReadString();
				header.Label = reader.ReadString();
				header.Owner = reader.ReadString();
				header.IsCompressed = reader.ReadBoolean();
				header.BlockSize = reader.ReadInt32();
				header.BlockCount = reader.ReadInt32();
				header.CreatedUtc = DateTime.FromBinary(reader.ReadInt64());
				header.ModifiedUtc = DateTime.FromBinary(reader.ReadInt64());
				header.Duration = new TimeSpan(reader.ReadInt64());
				header.Length = reader.ReadInt64();
				header.Info = (Toggles.ToggleState)reader.ReadInt16();
				header.Offset = reader.ReadInt64();
				header.StartedUtc = DateTime.FromBinary(reader.ReadInt64());
				header.EndedUtc = DateTime.FromBinary(reader.ReadInt64());
			}
		}
	}
}
