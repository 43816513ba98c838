/*
 * Growable in-memory byte array behind BufferStream_gm: _size_gm counts the bytes written, while
 * _buffer_gm may be longer and grows as needed. Data_gm hands out the whole array, unused tail
 * included, until Flush_gm trims it to exactly _size_gm bytes.
 */
using System;

namespace DataReports.PDFExport
{
	public class OutputBytes_gm : BufferStream_gm
	{
		#region Constructor
		public OutputBytes_gm()
			: this(1024)
		{ ;}

		public OutputBytes_gm(long capacity_pm)
		{
			this._size_gm = 0;
			// Capacities below 1024 are raised to 1024, so small requests start the same as the
			// default.
			if (capacity_pm < 1024)
			{
				capacity_pm = 1024;
			}
			this._buffer_gm = new byte[capacity_pm];
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Get the size of the array.
		/// </summary>
		public override long Size_gm
		{
			get
			{
				return this._size_gm;
			}
		}


		/// <summary>
		/// Get the content of the array.
		/// </summary>
		public byte[] Data_gm
		{
			get
			{
				return this._buffer_gm;
			}
		}


		public override void _write_gm(byte b_pm)
		{
			this.CheckCapacity_pm(this._size_gm);
			this._buffer_gm[this._size_gm] = b_pm;
			this._size_gm++;
		}

		internal override void WriteBytes_gm(byte[] srcBuffer_pm, int desIndex_pm, int length_pm)
		{
			this.WriteBytes_gm(srcBuffer_pm, 0, desIndex_pm, length_pm);
		}

		/// <summary>
		/// Growth happens before the copy. Writing inside the existing content overwrites it and
		/// leaves the size alone. Writing past the end moves _size_gm to desIndex_pm + length_pm.
		/// </summary>
		internal void WriteBytes_gm(byte[] srcBuffer_pm, int srcIndex_pm, int desIndex_pm, int length_pm)
		{
			if (srcBuffer_pm == null || desIndex_pm < 0 || length_pm < 0 || srcIndex_pm < 0 || srcBuffer_pm.Length < length_pm)
			{
				throw new ArgumentException("_writeBytes");
			}
			this.CheckCapacity_pm(desIndex_pm + length_pm);
			Array.Copy(srcBuffer_pm, srcIndex_pm, this._buffer_gm, desIndex_pm, length_pm);
			if (desIndex_pm + length_pm > this._size_gm)
			{
				this._size_gm = desIndex_pm + length_pm;
			}
		}
		#endregion

		#region Private methods
		private void CheckCapacity_pm(long size_pm)
		{
			// The array grows to the larger of double its length or double the need. A full
			// 1024-byte array becomes 2048, while a need of 4024 gives 8048. Only the first
			// _size_gm bytes are carried over.
			if (size_pm >= this._buffer_gm.Length)
			{
				long len = 2 * this._buffer_gm.Length;
				len = len < size_pm * 2 ? size_pm * 2 : len;
				byte[] data = new byte[len];
				Array.Copy(this._buffer_gm, data, this._size_gm);
				this._buffer_gm = data;
			}
		}
		#endregion

		internal void Flush_gm()
		{
			byte[] tmp = this._buffer_gm;
			this._buffer_gm = new byte[this._size_gm];
			Array.Copy(tmp, 0, this._buffer_gm, 0, this._size_gm);
		}

		internal override byte[] ReadBytes_gm(int srcIndex_pm, int srcCount_pm)
		{
			byte[] data = new byte[srcCount_pm];
			Array.Copy(this._buffer_gm, srcIndex_pm, data, 0, srcCount_pm);
			return data;
		}

		internal void TrimEOLMarker_gm()
		{
			// Removes at most one trailing byte, and only if Helper_gm.IsEOL_gm accepts it. The
			// byte stays in the array and is just no longer counted.
			if (this._size_gm > 0 && Helper_gm.IsEOL_gm(this._buffer_gm[this._size_gm - 1]))
			{
				this._size_gm--;
			}
		}

		#region Private members
		protected int _size_gm;
		protected byte[] _buffer_gm;
		#endregion
	}
}
