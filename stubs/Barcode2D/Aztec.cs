// Stand-in for the outside encoder "solroRio.Barcode2D" (EncodeHintType, BarcodeFormat, Aztec.AztecWriter):
// only the members the PDF export calls, the encoding handed on to ZXing.Net. The writer hands back the
// matrix type of the dbAutoTrack stand-in, as the caller expects.
using System.Collections.Generic;

namespace solroRio.Barcode2D
{
	public enum EncodeHintType { CHARACTER_SET, ERROR_CORRECTION, AZTEC_LAYERS }

	public enum BarcodeFormat { AZTEC }
}

namespace solroRio.Barcode2D.Aztec
{
	public class AztecWriter
	{
		public dbAutoTrack.Barcode2D.BitMatrix encode(string contents, BarcodeFormat format, int width, int height, IDictionary<EncodeHintType, object> hints)
		{
			return dbAutoTrack.Barcode2D.ZXingEncoder_zm.Encode(new ZXing.Aztec.AztecWriter(), contents, ZXing.BarcodeFormat.AZTEC, hints);
		}
	}
}
