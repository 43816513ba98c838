/*
 * Writes the document's procedure set as an indirect array object.
 */
namespace DataReports.PDFExport.Element
{
	/// <summary>The document's procedure set array object.</summary>
	internal class ProcSet_gm : PdfObject
	{
		internal ProcSet_gm(DocumentBase doc) : base(doc)
		{
		}

		public override void Write_gm(ref BufferStream_gm bs_pm)
		{
			// The offset is recorded before the header, so the xref entry points at "n 0 obj".
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs_pm.Size_gm);
			bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs_pm.Write13_gm("[/PDF /Text /ImageB /ImageC /ImageI]");
			bs_pm.Write13_gm("endobj");
		}
	}
}
