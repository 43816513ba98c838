/*
 * Abstract byte sink for PDF output. Subclasses supply single-byte writes, block writes at an
 * offset, reads and a size, and every helper here reduces to those. Block writes through
 * WriteBytes_gm(byte[]) and Write_gm(byte[], int) pass Size_gm as the offset, so they append to
 * what is already there. The text, line-end and hex helpers go one byte at a time through
 * _write_gm.
 */
using System.ComponentModel;

namespace DataReports.PDFExport
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public abstract class BufferStream_gm
	{
		public abstract void _write_gm(byte value_pm);
		internal abstract byte[] ReadBytes_gm(int srcIndex_pm, int srcCount_pm);
		internal abstract void WriteBytes_gm(byte[] desBuffer_pm, int desIndex_pm, int desCount_pm);
		public abstract long Size_gm
		{
			get;
		}

		#region Public methods

		static BufferStream_gm()
		{
			HexDigits_gm = new char[] {
                '0', '1', '2', '3', '4', '5', '6', '7',
                '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
            };
		}

		internal BufferStream_gm()
		{
		}

		internal void WriteBytes_gm(byte[] buffer_pm)
		{
			WriteBytes_gm(buffer_pm, (int)this.Size_gm, buffer_pm.Length);
		}


		internal void Write_gm(byte b_pm)
		{
			_write_gm(b_pm);
		}


		internal void WriteHex_gm(byte[] bytes_pm)
		{
			for (int i = 0; i < bytes_pm.Length; i++)
			{
				byte b = bytes_pm[i];
				// High nibble first: for 0x3A, 0x3A >> 4 = 3 picks '3', then 0x3A & 0x0F = 10
				// picks 'A', giving two uppercase ASCII bytes per input byte.
				_write_gm((byte)HexDigits_gm[b >> 4]);
				_write_gm((byte)HexDigits_gm[b & 0x0F]);
			}
		}


		internal void Write_gm(byte[] bytes_pm, int size_pm)
		{
			WriteBytes_gm(bytes_pm, (int)this.Size_gm, size_pm);
		}

		#region Write(13/10)

		public void Write13_gm()
		{
			_write_gm(13);
		}


		public void Write13_gm(string str_pm)
		{
			Write_gm(str_pm);
			_write_gm(13);
		}


		public void Write10_gm()
		{
			_write_gm(10);
		}


		public void Write10_gm(string str_pm)
		{
			Write_gm(str_pm);
			_write_gm(10);
		}


		internal void Write32_gm()
		{
			_write_gm(32);
		}


		internal void Write20_gm(string str_pm)
		{
			Write_gm(str_pm);
			_write_gm(20);
		}


		internal void Write1310_gm(string str_pm)
		{
			Write_gm(str_pm);
			_write_gm(13);
			_write_gm(10);
		}

		#endregion

		public void Write_gm(string str_pm)
		{
			int end = str_pm.Length;
			for (int i = 0; i < end; i++)
			{
				// Each char is cast to a byte, keeping only its low 8 bits, so only characters
				// below 256 come out as they are; WriteUTF8_gm is the multi-byte path.
				_write_gm((byte)str_pm[i]);
			}
		}


		internal void WriteUTF8_gm(string str_pm)
		{
			this.WriteBytes_gm(Helper_gm.GetUTF8Bytes_gm(ref str_pm));
		}

		#endregion


		#region Private members

		internal static char[] HexDigits_gm;
		#endregion
	}
}
