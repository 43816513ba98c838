/*
 * Holds what all page annotations share. A subclass calls Write_gm to open the object and its
 * dictionary, then writes its /Subtype. Next it calls WriteProperties_gm for the common entries,
 * and finally it closes the dictionary and the object itself. CopyTo_gm carries the common
 * settings over to another annotation. PdfRectangle holds a box as left, bottom, right, top in PDF
 * space.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using DataReports.PDFExport.Element;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	/// <summary>Base of page annotations and form fields.</summary>
	public abstract class PdfAnnotBase : PdfObject
	{
		protected PdfAnnotBase()
		{
		}

		protected PdfAnnotBase(DocumentBase doc) : base(doc)
		{
		}
	}

	/// <summary>
	/// A page annotation. Write_gm writes the object header and the common entries and leaves the
	/// dictionary open for the subtype.
	/// </summary>
	public abstract class PdfAnnot : PdfAnnotBase
	{
		internal PdfRectangle bound_gm;
		internal RGBColor color_gm;
		internal string title_gm = string.Empty, content_gm = string.Empty;
		internal Dictionary<AppearanceType, object> appStream_gm;
		public bool IsPrint = true, IsHidden, IsInvisible, IsNoView;
		public float Opacity = 1f;
		ArrayList _layers_pm = new ArrayList();

		internal PdfAnnot()
		{
		}

		protected PdfAnnot(DocumentBase doc, PdfRectangle bound, RGBColor color) : base(doc)
		{
			bound_gm = bound;
			color_gm = color;
		}

		public ICollection Layers
		{
			get { return _layers_pm; }
		}

		public override void Write_gm(ref BufferStream_gm bs_pm)
		{
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs_pm.Size_gm);
			bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			// No >> is written here; the subclass must close the dictionary and write endobj.
			bs_pm.Write13_gm("<</Type /Annot");
		}

		internal virtual void WriteProperties_gm(ref BufferStream_gm bs, ref Encryptor_gm e)
		{
			if (bound_gm != null)
				bs.Write13_gm("/Rect " + bound_gm.ToPdf_gm());
			if (color_gm != null)
				bs.Write13_gm(string.Format("/C [{0} {1} {2}]", Converter_gm.ToString_gm(color_gm.R), Converter_gm.ToString_gm(color_gm.G), Converter_gm.ToString_gm(color_gm.B)));
			bs.Write_gm("/T ");
			// Title and contents default to empty strings, so /T and /Contents are always present.
			PdfString.WriteString_gm(bs, title_gm, e);
			bs.Write_gm(" /Contents ");
			PdfString.WriteString_gm(bs, content_gm, e);
			bs.Write13_gm();
			// The annotation flag bits are Invisible 1, Hidden 2, Print 4 and NoView 32. The
			// defaults (only IsPrint) give /F 4; hidden plus print gives 6.
			int f = (IsInvisible ? 1 : 0) | (IsHidden ? 2 : 0) | (IsPrint ? 4 : 0) | (IsNoView ? 32 : 0);
			bs.Write13_gm("/F " + f);
			// /CA is left out at full opacity, which is the PDF default.
			if (Opacity != 1f)
				bs.Write13_gm("/CA " + Converter_gm.ToString_gm(Opacity));
		}

		internal virtual PdfAnnot CopyTo_gm(PdfAnnot input)
		{
			// The rectangle and colour objects are shared with the copy, not duplicated. Layers
			// and appearance streams are not copied.
			input.bound_gm = bound_gm;
			input.color_gm = color_gm;
			input.title_gm = title_gm;
			input.content_gm = content_gm;
			input.IsPrint = IsPrint;
			input.IsHidden = IsHidden;
			input.IsInvisible = IsInvisible;
			input.IsNoView = IsNoView;
			input.Opacity = Opacity;
			return input;
		}
	}

	/// <summary>[llx lly urx ury] in PDF space.</summary>
	public class PdfRectangle
	{
		public float Left, Bottom, Right, Top;

		public PdfRectangle(float left, float bottom, float right, float top)
		{
			Left = left; Bottom = bottom; Right = right; Top = top;
		}

		/// <summary>
		/// Y grows upward here, so the RectangleF's Top becomes Bottom and its Bottom becomes Top:
		/// (10, 20, 30, 40) gives Left 10, Bottom 20, Right 40, Top 60.
		/// </summary>
		public PdfRectangle(RectangleF r) : this(r.Left, r.Top, r.Right, r.Bottom)
		{
		}

		internal string ToPdf_gm()
		{
			return Converter_gm.Rect_gm(Left, Bottom, Right, Top);
		}
	}
}
