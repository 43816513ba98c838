// Stand-in for the outside encoder "dbAutoTrack.Barcode2D.DataMatrix" (DataMatrixWriter, SymbolShapeHint,
// DataMatrixEncoder): only the members the PDF export calls, the encoding handed on to ZXing.Net.
using System.Collections.Generic;

namespace dbAutoTrack.Barcode2D.DataMatrix
{
	public enum SymbolShapeHint { FORCE_NONE, FORCE_SQUARE, FORCE_RECTANGLE }

	/// <summary>The default encodation; the values are ZXing's Encodation numbers.</summary>
	public enum DataMatrixEncoder { ASCII = 0, C40, TEXT, X12, EDIFACT, BASE256 }

	public class DataMatrixWriter
	{
		public BitMatrix encode(string contents, BarcodeFormat format, int width, int height, IDictionary<EncodeHintType, object> hints)
		{
			return ZXingEncoder_zm.Encode(new ZXing.Datamatrix.DataMatrixWriter(), contents, ZXing.BarcodeFormat.DATA_MATRIX, hints);
		}
	}
}
