using System.IO;

namespace DataReports.PDFExport
{
	/// <summary>
	/// The native PNG path of UseNativeImageProcessor: recognises a PNG stream. Create_gm hands
	/// every PNG back to GDI+ decoding (null), which keeps alpha as a soft mask.
	/// </summary>
	internal static class PngReader_gm
	{
		static readonly byte[] _signature_pm = { 137, 80, 78, 71, 13, 10, 26, 10 };

		internal static bool IsValid_gm(ref Stream stream, bool rewind)
		{
			long pos = stream.Position;
			byte[] b = new byte[8];
			int n = stream.Read(b, 0, 8);
			if (rewind)
				stream.Position = pos;
			if (n < 8)
				return false;
			for (int i = 0; i < 8; i++)
				if (b[i] != _signature_pm[i]) return false;
			return true;
		}

		internal static PDFImage Create_gm(int hash, int index, DocumentBase doc, bool mask, PDFImage maskImg, int frame, ref Stream stream, bool flag)
		{
			return null;
		}
	}
}
