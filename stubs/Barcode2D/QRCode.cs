// Stand-in for the outside encoder "dbAutoTrack.Barcode2D.QRCode" (QRCodeWriter, ErrorCorrectionLevel, Encoder):
// only the members the PDF export calls, the encoding handed on to ZXing.Net.
using System.Collections.Generic;

namespace dbAutoTrack.Barcode2D.QRCode
{
	public sealed class ErrorCorrectionLevel
	{
		internal readonly ZXing.QrCode.Internal.ErrorCorrectionLevel level_zm;

		ErrorCorrectionLevel(ZXing.QrCode.Internal.ErrorCorrectionLevel level)
		{
			level_zm = level;
		}

		public static readonly ErrorCorrectionLevel L = new ErrorCorrectionLevel(ZXing.QrCode.Internal.ErrorCorrectionLevel.L);
		public static readonly ErrorCorrectionLevel M = new ErrorCorrectionLevel(ZXing.QrCode.Internal.ErrorCorrectionLevel.M);
		public static readonly ErrorCorrectionLevel Q = new ErrorCorrectionLevel(ZXing.QrCode.Internal.ErrorCorrectionLevel.Q);
		public static readonly ErrorCorrectionLevel H = new ErrorCorrectionLevel(ZXing.QrCode.Internal.ErrorCorrectionLevel.H);
	}

	public static class Encoder
	{
		public const string DEFAULT_BYTE_MODE_ENCODING = "ISO-8859-1";
	}

	public class QRCodeWriter
	{
		public BitMatrix encode(string contents, BarcodeFormat format, int width, int height, IDictionary<EncodeHintType, object> hints)
		{
			return ZXingEncoder_zm.Encode(new ZXing.QrCode.QRCodeWriter(), contents, ZXing.BarcodeFormat.QR_CODE, hints);
		}
	}
}
