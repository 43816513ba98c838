using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>
	/// A document signature. Nothing can create one yet (no public constructor, no caller); the
	/// signing itself belongs to pdf-options.
	/// </summary>
	public class PDFDigitalSignature : PdfObject
	{
		internal PDFDigitalSignature()
		{
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
		}
	}
}
