/*
 * Writes an embedded file as two consecutive objects. The /Filespec dictionary is at objIndex_gm,
 * and the /EmbeddedFile stream with the bytes is at objIndex_gm + 1. The catalog's name tree and
 * /AF array refer to the filespec.
 */
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>A file carried inside the PDF: an /EmbeddedFile stream and its /Filespec (this object).</summary>
	public class PdfEmbeddedFile : PdfObject
	{
		public string FileName;
		public byte[] Data;
		public string MimeType = "application/octet-stream";

		public PdfEmbeddedFile(string fileName, byte[] data)
		{
			FileName = fileName;
			Data = data ?? new byte[0];
		}

		internal override void Register_gm(DocumentBase doc)
		{
			CheckDocument_gm(doc);
			// Registering a second time does nothing. The stream is written at objIndex_gm + 1, so
			// the second number reserved here must be that one.
			if (objIndex_gm > 0)
				return;
			objIndex_gm = doc_gm.RegisterNewObject_gm();
			doc_gm.RegisterNewObject_gm();
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			Encryptor_gm enc = doc_gm.Encryptor_gm;
			if (enc != null) enc.GenerateObjKey_gm(objIndex_gm, 0);
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs.Write_gm("<</Type /Filespec /F ");
			PdfString.WriteString_gm(bs, FileName, enc);
			bs.Write_gm(" /UF ");
			PdfString.WriteString_gm(bs, FileName, enc);
			// A ZUGFeRD invoice is the document's alternative form; other files are data (PDF/A-3).
			bool invoice = doc_gm.ComformanceLevel >= ComformanceLevel.ZUGFeRDBasic && FileName == "ZUGFeRD-invoice.xml";
			// /Alternative marks only the file with this exact name, and only at ZUGFeRD levels;
			// every other file is /Data.
			bs.Write13_gm(string.Format(" /EF <</F {0} 0 R>> /AFRelationship /{1}>>", objIndex_gm + 1, invoice ? "Alternative" : "Data"));
			bs.Write13_gm("endobj");
			ContentStream_gm s = new ContentStream_gm(Data, false);
			if (doc_gm.Compress) s.Compress_gm();
			// The stream is a separate object, so it needs its own key before its date string and
			// data are encrypted.
			if (enc != null) enc.GenerateObjKey_gm(objIndex_gm + 1, 0);
			doc_gm.SetXRefByteOffset_gm(objIndex_gm + 1, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm + 1));
			// A slash is escaped inside the name, so application/octet-stream becomes
			// /application#2Foctet-stream. /Size is the raw length, while /Length below is the
			// stored size after compression and encryption.
			bs.Write_gm(string.Format("<</Type /EmbeddedFile /Subtype /{0} /Params <</Size {1} /ModDate ", MimeType.Replace("/", "#2F"), Data.Length));
			PdfString.WriteString_gm(bs, Converter_gm.Date_gm(doc_gm.ModDate), enc);
			bs.Write13_gm(string.Format(">> /Length {0}{1}>>", enc != null ? enc.GetCliperDataSize_gm((int)s.Size_gm) : s.Size_gm, s.Compressed ? " /Filter /FlateDecode" : ""));
			s.WriteStream_gm(bs, objIndex_gm + 1, enc);
			bs.Write13_gm("endobj");
		}
	}
}
