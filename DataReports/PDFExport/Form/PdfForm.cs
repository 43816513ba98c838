/*
 * Writes the /AcroForm dictionary of the document. It refers to each top-level field by object
 * number and names one font as both the default resource and the default appearance. PdfFields
 * keeps the fields in order and ignores null and duplicates. The field objects and the font must
 * already have object numbers when Write_gm runs.
 */
using System.Collections.Generic;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport.Form
{
	/// <summary>The interactive form (/AcroForm): its top-level fields and default font.</summary>
	public class PdfForm : PdfObject
	{
		PdfFields _fields_pm;
		PDFFont _defaultFont_pm;

		public PdfForm(DocumentBase doc) : base(doc)
		{
			_fields_pm = new PdfFields(this);
		}

		public PdfFields Fields
		{
			get { return _fields_pm; }
		}

		public PDFFont DefaultFont
		{
			// Without an explicit font, the document-wide default is used.
			get { return _defaultFont_pm ?? DocumentBase.DefaultFont; }
			set { _defaultFont_pm = value; }
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs.Write_gm("<</Fields [");
			for (int i = 0; i < _fields_pm.Size; i++)
				bs.Write_gm(_fields_pm[i].objIndex_gm + " 0 R ");
			PDFFont f = DefaultFont;
			// The default appearance selects the font at size 0 and sets black gray fill ("0 g").
			// The font is registered under its resource name in /DR so that name can be resolved.
			bs.Write13_gm(string.Format("] /DR <</Font <</{0} {1} 0 R>>>> /DA (/{0} 0 Tf 0 g)>>", f.NameRef_gm, f.objIndex_gm));
			bs.Write13_gm("endobj");
		}
	}

	/// <summary>Fields of a form or the kids of a field.</summary>
	public class PdfFields
	{
		PdfObject _owner_pm;
		List<PdfField> _items_pm = new List<PdfField>();

		public PdfFields(PdfObject owner)
		{
			_owner_pm = owner;
		}

		public int Size
		{
			get { return _items_pm.Count; }
		}

		public PdfField this[int index]
		{
			get { return _items_pm[index]; }
		}

		internal void Add_gm(PdfField field)
		{
			// The same field instance is added only once, keeping the order of first addition.
			if (field != null && !_items_pm.Contains(field))
				_items_pm.Add(field);
		}
	}

	[System.Flags]
	public enum FieldFlags_gm { None = 0, ReadOnly = 1, Required = 2, NoExport = 4 }

	public enum FieldBorderStyle { Solid, Dashed, Beveled, Inset, Underline, Plain }
}
