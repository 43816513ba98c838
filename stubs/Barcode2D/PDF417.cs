// Stand-in for the outside encoder "dbAutoTrack.Barcode2D.PDF417" (PDF417Writer, PDF417ErrorCorrectionLevel,
// Compaction, Dimensions, PDF417HighLevelEncoder): only the members the PDF export calls, the encoding handed
// on to ZXing.Net.
using System.Collections.Generic;
using System.Text;

namespace dbAutoTrack.Barcode2D.PDF417
{
	public enum PDF417ErrorCorrectionLevel { L0, L1, L2, L3, L4, L5, L6, L7, L8, AUTO }

	public enum Compaction { AUTO, TEXT, BYTE, NUMERIC }

	public sealed class Dimensions
	{
		public Dimensions(int minCols, int maxCols, int minRows, int maxRows)
		{
			MinCols = minCols; MaxCols = maxCols; MinRows = minRows; MaxRows = maxRows;
		}

		public int MinCols { get; private set; }
		public int MaxCols { get; private set; }
		public int MinRows { get; private set; }
		public int MaxRows { get; private set; }
	}

	public static class PDF417HighLevelEncoder
	{
		public static readonly Encoding DEFAULT_ENCODING = Encoding.GetEncoding("ISO-8859-1");
	}

	public class PDF417Writer
	{
		public BitMatrix encode(string contents, BarcodeFormat format, int width, int height, IDictionary<EncodeHintType, object> hints)
		{
			return ZXingEncoder_zm.Encode(new ZXing.PDF417.PDF417Writer(), contents, ZXing.BarcodeFormat.PDF_417, hints);
		}
	}
}
