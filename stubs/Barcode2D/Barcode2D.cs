// Stand-in for the outside 2-D barcode encoder library "dbAutoTrack.Barcode2D" (BitMatrix, EncodeHintType,
// BarcodeFormat), of which only the members the PDF export calls are written; the encoding itself is handed
// on to ZXing.Net.
using System;
using System.Collections.Generic;

namespace dbAutoTrack.Barcode2D
{
	/// <summary>The encoded symbol: one cell per module, true where the module is dark.</summary>
	public class BitMatrix
	{
		readonly ZXing.Common.BitMatrix _m;

		internal BitMatrix(ZXing.Common.BitMatrix m)
		{
			_m = m;
		}

		public int Width { get { return _m.Width; } }
		public int Height { get { return _m.Height; } }
		public bool this[int x, int y] { get { return _m[x, y]; } }
	}

	public enum EncodeHintType
	{
		CHARACTER_SET, ERROR_CORRECTION, DATA_MATRIX_SHAPE, DATA_MATRIX_DEFAULT_ENCODATION,
		PDF417_COMPACT, PDF417_COMPACTION, PDF417_DIMENSIONS, DISABLE_ECI
	}

	public enum BarcodeFormat
	{
		QR_CODE, DATA_MATRIX, PDF_417
	}

	/// <summary>Runs a ZXing.Net writer with the hints carried over by name, and no quiet zone (the caller draws its own margin).</summary>
	internal static class ZXingEncoder_zm
	{
		internal static BitMatrix Encode<THint>(ZXing.Writer writer, string text, ZXing.BarcodeFormat format, IDictionary<THint, object> hints)
		{
			var h = new Dictionary<ZXing.EncodeHintType, object> { { ZXing.EncodeHintType.MARGIN, 0 } };
			if (hints != null)
				foreach (KeyValuePair<THint, object> p in hints)
					h[Parse<ZXing.EncodeHintType>(p.Key.ToString())] = Convert(p.Value);
			return new BitMatrix(writer.encode(text, format, 1, 1, h));
		}

		static T Parse<T>(string name)
		{
			return (T)Enum.Parse(typeof(T), name);
		}

		/// <summary>The stand-in's own values become ZXing's of the same name.</summary>
		static object Convert(object v)
		{
			if (v is QRCode.ErrorCorrectionLevel) return ((QRCode.ErrorCorrectionLevel)v).level_zm;
			if (v is PDF417.PDF417ErrorCorrectionLevel) return Parse<ZXing.PDF417.Internal.PDF417ErrorCorrectionLevel>(v.ToString());
			if (v is PDF417.Compaction) return Parse<ZXing.PDF417.Internal.Compaction>(v.ToString());
			if (v is DataMatrix.SymbolShapeHint) return Parse<ZXing.Datamatrix.Encoder.SymbolShapeHint>(v.ToString());
			PDF417.Dimensions d = v as PDF417.Dimensions;
			if (d != null) return new ZXing.PDF417.Internal.Dimensions(d.MinCols, d.MaxCols, d.MinRows, d.MaxRows);
			return v;
		}
	}
}
