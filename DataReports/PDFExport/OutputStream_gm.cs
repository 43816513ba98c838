using System;
using System.IO;


namespace DataReports.PDFExport
{
	/// <summary>
	/// Writes straight to a seekable stream; Size_gm counts from where the stream stood when
	/// handed over, so offsets stay right when it already holds data.
	/// </summary>
	internal class OutputStream_gm : BufferStream_gm
	{
		internal OutputStream_gm(Stream stream_pm)
		{
			this._stream_pm = stream_pm;
			this._start_pm = stream_pm.CanSeek ? stream_pm.Position : 0;
		}

		public override long Size_gm
		{
			get
			{
				return this._stream_pm.CanSeek ? this._stream_pm.Length - this._start_pm : this._written_pm;
			}
		}

		public override void _write_gm(byte b_pm)
		{
			this._stream_pm.WriteByte(b_pm);
			this._written_pm++;
		}

		internal override void WriteBytes_gm(byte[] desBuffer_pm, int desIndex_pm, int desCount_pm)
		{
			if (desBuffer_pm == null || desIndex_pm < 0 || desCount_pm < 0 || desBuffer_pm.Length < desCount_pm)
			{
				throw new ArgumentException("_writeBytes");
			}
			// Writes at the given offset, then seeks back to the end so later single-byte writes
			// append.
			// A stream that cannot seek only takes appends.
			if (this._stream_pm.CanSeek)
				this._stream_pm.Seek(this._start_pm + desIndex_pm, SeekOrigin.Begin);
			this._stream_pm.Write(desBuffer_pm, 0, desCount_pm);
			this._written_pm += desCount_pm;
			if (this._stream_pm.CanSeek)
				this._stream_pm.Seek(0, SeekOrigin.End);
		}

		internal override byte[] ReadBytes_gm(int srcIndex_pm, int srcCount_pm)
		{
			byte[] data = new byte[srcCount_pm];
			this._stream_pm.Seek(this._start_pm + srcIndex_pm, SeekOrigin.Begin);
			// Stream.Read may return fewer bytes than asked; unread entries stay zero.
			this._stream_pm.Read(data, 0, srcCount_pm);
			this._stream_pm.Seek(0, SeekOrigin.End);
			return data;
		}
		#region Private members
		private Stream _stream_pm;
		private long _start_pm;
		private long _written_pm;
		#endregion
	}
}
