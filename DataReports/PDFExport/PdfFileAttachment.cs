/*
 * Writes a file attachment annotation. The key comes first so that /T and /Contents are encrypted,
 * then the shared header, the subtype, the common entries and the closing.
 */
namespace DataReports.PDFExport
{
	/// <summary>A file attachment annotation (attachments belong to pdf-options).</summary>
	public class PdfFileAttachment : PdfAnnot
	{
		public override void Write_gm(ref BufferStream_gm bs_pm)
		{
			Encryptor_gm enc = doc_gm.Encryptor_gm;
			if (enc != null) enc.GenerateObjKey_gm(objIndex_gm, 0);
			base.Write_gm(ref bs_pm);
			bs_pm.Write13_gm("/Subtype /FileAttachment");
			WriteProperties_gm(ref bs_pm, ref enc);
			bs_pm.Write13_gm(">>");
			bs_pm.Write13_gm("endobj");
		}
	}
}
