using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DataReports.PDFExport.Emf
{
	/// <summary>Little-endian reader over the data of one EMF+ record.</summary>
	internal class MetaInputBuffer_gm
	{
		byte[] _data_pm;
		internal int position_gm;

		internal MetaInputBuffer_gm(byte[] data)
		{
			_data_pm = data ?? new byte[0];
		}

		internal int Remaining_gm
		{
			get { return _data_pm.Length - position_gm; }
		}

		internal uint ReadUInt32_gm()
		{
			uint v = BitConverter.ToUInt32(_data_pm, position_gm);
			position_gm += 4;
			return v;
		}

		internal int ReadInt32_gm()
		{
			return (int)ReadUInt32_gm();
		}

		internal float ReadSingle_gm()
		{
			float v = BitConverter.ToSingle(_data_pm, position_gm);
			position_gm += 4;
			return v;
		}

		internal byte[] ReadBytes_gm(int count)
		{
			byte[] b = new byte[Math.Min(count, Remaining_gm)];
			Array.Copy(_data_pm, position_gm, b, 0, b.Length);
			position_gm += b.Length;
			return b;
		}

		/// <summary>An EMF+ ARGB value: blue, green, red, alpha bytes.</summary>
		internal Color readEmfPlusARGBColor()
		{
			Color c = Color.FromArgb(_data_pm[position_gm + 3], _data_pm[position_gm + 2], _data_pm[position_gm + 1], _data_pm[position_gm]);
			position_gm += 4;
			return c;
		}

		/// <summary>A transform: six floats m11 m12 m21 m22 dx dy.</summary>
		internal Matrix readXFORM_gm()
		{
			return new Matrix(ReadSingle_gm(), ReadSingle_gm(), ReadSingle_gm(), ReadSingle_gm(), ReadSingle_gm(), ReadSingle_gm());
		}
	}
}
