/*
 * Three pattern-related PDF objects are written here: an axial RGB shading, a shading pattern that
 * points at such a shading, and a coloured tiling pattern whose cell is a small content stream.
 * Each one records its byte offset for the cross-reference table before writing its own indirect
 * object. Each also takes a name for a page's resource dictionary through SetNameRef_gm. A shading
 * pattern writes only a reference to its shading's object number, so the shading must be
 * registered with the document before the pattern is written.
 */
using System.Drawing;
using DataReports.PDFExport.Element;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	/// <summary>An axial (linear) RGB gradient between two points, in PDF space.</summary>
	public class PDFShading : PdfObject
	{
		PointF _p0_pm, _p1_pm;
		RGBColor _c0_pm, _c1_pm;

		public PDFShading(PointF from, PointF to, RGBColor fromColor, RGBColor toColor)
		{
			_p0_pm = from; _p1_pm = to; _c0_pm = fromColor; _c1_pm = toColor;
		}

		internal override void SetNameRef_gm(int index)
		{
			// The resource name comes from the index: index 3 gives Sh3. The two pattern classes
			// use SP and TP, so the pattern kinds get different names.
			NameRef_gm = "Sh" + index;
		}

		static string N(float v) { return Converter_gm.ToString_gm(v); }

		public override void Write_gm(ref BufferStream_gm bs)
		{
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			// Extend [true true] keeps painting the end colours beyond both points. A type 2
			// function with /N 1 blends C0 into C1 linearly along the axis.
			bs.Write13_gm(string.Format("<</ShadingType 2 /ColorSpace /DeviceRGB /Coords [{0} {1} {2} {3}] /Extend [true true] /Function <</FunctionType 2 /Domain [0 1] /C0 [{4} {5} {6}] /C1 [{7} {8} {9}] /N 1>>>>",
				N(_p0_pm.X), N(_p0_pm.Y), N(_p1_pm.X), N(_p1_pm.Y), N(_c0_pm.R), N(_c0_pm.G), N(_c0_pm.B), N(_c1_pm.R), N(_c1_pm.G), N(_c1_pm.B)));
			bs.Write13_gm("endobj");
		}
	}

	/// <summary>A pattern painting a shading.</summary>
	public class PDFShadingPattern : PdfObject
	{
		internal PDFShading shading_gm;

		public PDFShadingPattern(PDFShading shading)
		{
			shading_gm = shading;
		}

		internal override void SetNameRef_gm(int index)
		{
			NameRef_gm = "SP" + index;
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			// The shading is referenced by its object number, so it must already have one when
			// this is written.
			bs.Write13_gm(string.Format("<</Type /Pattern /PatternType 2 /Shading {0} 0 R>>", shading_gm.objIndex_gm));
			bs.Write13_gm("endobj");
		}
	}

	/// <summary>A coloured tiling pattern: a cell of the given size drawn from content operators.</summary>
	public class PDFTilingPattern : PdfObject
	{
		float _w_pm, _h_pm;
		internal ContentStream_gm cs_gm = new ContentStream_gm();

		public PDFTilingPattern(float width, float height, string contentOperators)
		{
			_w_pm = width; _h_pm = height;
			cs_gm.Write_gm(contentOperators ?? string.Empty);
		}

		internal override void SetNameRef_gm(int index)
		{
			NameRef_gm = "TP" + index;
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			Encryptor_gm enc = doc_gm.Encryptor_gm;
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			// XStep and YStep equal the cell size, so cells repeat edge to edge. Because
			// /Resources is empty, the operators can't name fonts, images or other resources.
			bs.Write13_gm(string.Format("<</Type /Pattern /PatternType 1 /PaintType 1 /TilingType 1 /BBox [0 0 {0} {1}] /XStep {0} /YStep {1} /Resources <<>> /Length {2}>>",
				Converter_gm.ToString_gm(_w_pm), Converter_gm.ToString_gm(_h_pm), cs_gm.Size_gm));
			cs_gm.WriteStream_gm(bs, objIndex_gm, enc);
			bs.Write13_gm("endobj");
		}
	}
}
