/*
 * Models spot and pattern colours for the PDF writer. SpotColor and PatternColor produce the fill
 * and stroke operators in page content, while PdfSpotColor_gm and PdfPatternColor_gm write the
 * colour space objects those operators name. A PdfSpotColor_gm's constructor gives its spot colour
 * the resource name CS<index>, so it has to run before that colour's operators are written, or
 * they keep the default CS0.
 */
using DataReports.PDFExport.Element;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	/// <summary>A named separation colour with a CMYK alternate, painted at a tint.</summary>
	public class SpotColor : PDFColor
	{
		public string Name;
		public CMYKColor Alternate;
		public float Tint = 1f;
		/// <summary>
		/// Resource name read by GetPdfInfo_gm; PdfSpotColor_gm overwrites it with its own
		/// NameRef_gm.
		/// </summary>
		internal string csName_gm = "CS0";

		public SpotColor(string name, CMYKColor alternate, float tint)
		{
			Name = name; Alternate = alternate; Tint = tint;
		}

		internal override ColorType_gm ColorType_gm => ColorType_gm.Seperation_gm;

		internal override string GetPdfInfo_gm(bool stroke)
		{
			// Selects the separation space, then sets the tint: a fill gives "/CS0 cs", the tint
			// as formatted by N_gm, then "scn".
			return string.Format("/{0} {1} {2} {3}", csName_gm, stroke ? "CS" : "cs", N_gm(Tint), stroke ? "SCN" : "scn");
		}

		public override PDFColor DarkenColor(float f)
		{
			// Darkening scales the tint: 0.8 with f = 0.5 gives 0.4. Name and alternate are shared
			// with the new colour.
			return new SpotColor(Name, Alternate, Tint * f);
		}
	}

	/// <summary>Paints with a pattern (its colour, if any, for uncoloured patterns).</summary>
	public class PatternColor : PDFColor
	{
		public PDFColor Color;
		internal PdfPatternColor_gm patternColor_gm;
		internal string patternName_gm = "P0";

		public PatternColor(PDFColor color)
		{
			Color = color;
		}

		internal override ColorType_gm ColorType_gm => ColorType_gm.Pattern_gm;

		internal override string GetPdfInfo_gm(bool stroke)
		{
			return string.Format("/Pattern {0} /{1} {2}", stroke ? "CS" : "cs", patternName_gm, stroke ? "SCN" : "scn");
		}

		public override PDFColor DarkenColor(float f)
		{
			// Patterns are not darkened; the same instance comes back.
			return this;
		}
	}

	/// <summary>The /Separation colour space object of a spot colour.</summary>
	internal class PdfSpotColor_gm : PdfObject
	{
		internal SpotColor SpotColor_gm;

		internal PdfSpotColor_gm(SpotColor color, int index)
		{
			SpotColor_gm = color;
			NameRef_gm = "CS" + index;
			color.csName_gm = NameRef_gm;
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			// Without an alternate, CMYK black stands in, so the separation still has a tint
			// transform.
			CMYKColor a = SpotColor_gm.Alternate ?? new CMYKColor(0, 0, 0, 1);
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs.Write_gm("[/Separation ");
			Encryptor_gm enc = null;
			BufferStream_gm b = bs;
			new PdfName(SpotColor_gm.Name).ToPdf_gm(ref b, ref enc);
			// A type 2 function with exponent 1 maps tint t linearly from no ink to the alternate:
			// t = 0.5 with alternate C=0 M=1 Y=0 K=0 gives M=0.5.
			bs.Write13_gm(string.Format(" /DeviceCMYK <</FunctionType 2 /Domain [0 1] /C0 [0 0 0 0] /C1 [{0} {1} {2} {3}] /N 1>>]",
				PDFColor.N_gm(a.C), PDFColor.N_gm(a.M), PDFColor.N_gm(a.Y), PDFColor.N_gm(a.B)));
			bs.Write13_gm("endobj");
		}
	}

	/// <summary>The /Pattern colour space object (with the spot colour space under it, if any).</summary>
	internal class PdfPatternColor_gm : PdfObject
	{
		internal PDFColor Color_gm;
		internal PdfSpotColor_gm SpotColor_gm;

		internal PdfPatternColor_gm(PDFColor color, int index)
		{
			Color_gm = color;
			NameRef_gm = "PC" + index;
		}

		public override void Write_gm(ref BufferStream_gm bs)
		{
			doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs.Size_gm);
			bs.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			// Uncoloured patterns take their colour in the underlying space: the spot colour's
			// object when one is set, otherwise DeviceRGB.
			bs.Write13_gm(SpotColor_gm != null ? string.Format("[/Pattern {0} 0 R]", SpotColor_gm.objIndex_gm) : "[/Pattern /DeviceRGB]");
			bs.Write13_gm("endobj");
		}
	}
}
