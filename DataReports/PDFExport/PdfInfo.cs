/*
 * Writes the document information dictionary: the standard text entries, the creation and
 * modification dates, and any custom properties as extra keys. WriteEntry_pm leaves out a key
 * whose value Helper_gm.IsNullString_gm flags, so unset fields don't appear.
 */
using System;
using System.Collections.Generic;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	/// <summary>The document information dictionary (/Info).</summary>
	internal class PdfInfo : PdfObject
	{
		internal string Title_gm, Author_gm, Subject_gm, Keywords_gm, Creator_gm, Producer_gm;
		/// <summary>
		/// Both dates default to the moment this object was built, unless they are set later.
		/// </summary>
		internal DateTime CreationDate_gm = DateTime.Now, ModDate_gm = DateTime.Now;
		internal Dictionary<string, string> CustomProperties_gm = new Dictionary<string, string>();

		internal PdfInfo(DocumentBase doc) : base(doc)
		{
		}

		public override void Write_gm(ref BufferStream_gm bs_pm)
		{
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs_pm.Size_gm);
			Encryptor_gm enc = doc_gm.Encryptor_gm;
			// The key must exist before any value is written, since every value is written as a
			// string of this object.
			if (enc != null)
				enc.GenerateObjKey_gm(objIndex_gm, 0);
			bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs_pm.Write13_gm("<<");
			WriteEntry_pm(bs_pm, "Title", Title_gm, enc);
			WriteEntry_pm(bs_pm, "Author", Author_gm, enc);
			WriteEntry_pm(bs_pm, "Subject", Subject_gm, enc);
			WriteEntry_pm(bs_pm, "Keywords", Keywords_gm, enc);
			WriteEntry_pm(bs_pm, "Creator", Creator_gm, enc);
			WriteEntry_pm(bs_pm, "Producer", Producer_gm, enc);
			WriteEntry_pm(bs_pm, "CreationDate", Converter_gm.Date_gm(CreationDate_gm), enc);
			WriteEntry_pm(bs_pm, "ModDate", Converter_gm.Date_gm(ModDate_gm), enc);
			// Each custom key becomes a PDF name next to the standard ones, in the dictionary's
			// enumeration order.
			foreach (KeyValuePair<string, string> p in CustomProperties_gm)
				WriteEntry_pm(bs_pm, p.Key, p.Value, enc);
			bs_pm.Write13_gm(">>");
			bs_pm.Write13_gm("endobj");
		}

		static void WriteEntry_pm(BufferStream_gm bs, string key, string value, Encryptor_gm enc)
		{
			if (Helper_gm.IsNullString_gm(value))
				return;
			BufferStream_gm b = bs;
			new PdfName(key).ToPdf_gm(ref b, ref enc);
			bs.Write32_gm();
			PdfString.WriteString_gm(bs, value, enc);
			bs.Write13_gm();
		}
	}
}
