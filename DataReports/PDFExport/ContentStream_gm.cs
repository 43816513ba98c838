using System;
using System.IO;
using System.IO.Compression;

namespace DataReports.PDFExport
{
	/// <summary>
	/// A stream object's data: page operators, images, font files. Compress_gm turns it into
	/// FlateDecode data in zlib format (2-byte header, raw deflate, Adler-32).
	/// </summary>
	internal class ContentStream_gm : OutputBytes_gm
	{
		/// <summary>
		/// The Compress setting of the document being written on this thread; page content streams
		/// are made without a document and call Compress_gm unconditionally.
		/// </summary>
		[ThreadStatic]
		internal static bool noCompress_gm;

		bool _compressed_pm;

		internal ContentStream_gm()
		{
		}

		internal ContentStream_gm(byte[] data, bool compressed)
			: base(data.Length)
		{
			WriteBytes_gm(data, 0, data.Length);
			_compressed_pm = compressed;
		}

		internal bool Compressed
		{
			get { return _compressed_pm; }
		}

		internal void Compress_gm()
		{
			if (_compressed_pm || noCompress_gm)
				return;
			byte[] z = ZLib_gm(this._buffer_gm, this._size_gm, DocumentBase.CompressionLevel);
			this._buffer_gm = z;
			this._size_gm = z.Length;
			_compressed_pm = true;
		}

		internal static byte[] ZLib_gm(byte[] data, int length, int level)
		{
			CompressionLevel cl = level == 0 ? CompressionLevel.NoCompression : (level > 0 && level < 6 ? CompressionLevel.Fastest : CompressionLevel.Optimal);
			MemoryStream ms = new MemoryStream();
			ms.WriteByte(0x78);
			ms.WriteByte(0x9C);
			using (DeflateStream ds = new DeflateStream(ms, cl, true))
				ds.Write(data, 0, length);
			uint a = 1, b = 0;
			for (int i = 0; i < length; i++)
			{
				a = (a + data[i]) % 65521;
				b = (b + a) % 65521;
			}
			uint adler = (b << 16) | a;
			ms.WriteByte((byte)(adler >> 24));
			ms.WriteByte((byte)(adler >> 16));
			ms.WriteByte((byte)(adler >> 8));
			ms.WriteByte((byte)adler);
			return ms.ToArray();
		}

		/// <summary>The whole object: n 0 obj &lt;&lt;/Length [/Filter]&gt;&gt; stream ... endstream endobj.</summary>
		internal void Write_gm(BufferStream_gm bs, int objIdx, Encryptor_gm enc)
		{
			byte[] data = GetData_pm(objIdx, enc);
			bs.Write13_gm(string.Format("{0} 0 obj", objIdx));
			bs.Write_gm(string.Format("<</Length {0}", data.Length));
			if (_compressed_pm)
				bs.Write_gm(" /Filter /FlateDecode");
			bs.Write13_gm(">>");
			WriteData_pm(bs, data);
			bs.Write13_gm("endobj");
		}

		/// <summary>Only stream ... endstream; the caller wrote the dictionary.</summary>
		internal void WriteStream_gm(BufferStream_gm bs, int objIdx, Encryptor_gm enc)
		{
			WriteData_pm(bs, GetData_pm(objIdx, enc));
		}

		internal void WriteStream_gm(BufferStream_gm bs, int objIdx, DocumentBase doc)
		{
			WriteStream_gm(bs, objIdx, doc != null ? doc.Encryptor_gm : null);
		}

		byte[] GetData_pm(int objIdx, Encryptor_gm enc)
		{
			byte[] data = new byte[_size_gm];
			Array.Copy(_buffer_gm, data, _size_gm);
			if (enc != null)
			{
				enc.GenerateObjKey_gm(objIdx, 0);
				data = enc.Encrypt_gm(data, data.Length);
			}
			return data;
		}

		static void WriteData_pm(BufferStream_gm bs, byte[] data)
		{
			bs.Write1310_gm("stream");
			bs.Write_gm(data, data.Length);
			bs.Write1310_gm("");
			bs.Write13_gm("endstream");
		}
	}
}
