/*
 * Models fill and stroke colours in the RGB, gray and CMYK colour spaces and turns each into its
 * content-stream colour operator. Render_gm writes the string from GetPdfInfo_gm into a content
 * stream: the lowercase operator sets the fill colour and the uppercase one the stroke colour.
 * DarkenColor always returns a new colour of the same kind and leaves the original unchanged.
 */
using System.Drawing;

namespace DataReports.PDFExport.Graphics
{
	/// <summary>A fill or stroke colour; Transparent is compared by reference and paints nothing.</summary>
	public abstract class PDFColor
	{
		public static readonly PDFColor Black = new RGBColor(0, 0, 0);
		public static readonly PDFColor White = new RGBColor(255, 255, 255);
		/// <summary>
		/// Transparent holds the same components as White, so a test by value cannot tell them
		/// apart; only a reference comparison against this field can.
		/// </summary>
		public static readonly PDFColor Transparent = new RGBColor(255, 255, 255);

		internal abstract ColorType_gm ColorType_gm { get; }

		/// <summary>The colour operator, e.g. "1 0 0 RG" for stroking red.</summary>
		internal abstract string GetPdfInfo_gm(bool stroke);

		internal void Render_gm(ref ContentStream_gm cs, bool stroke)
		{
			cs.Write10_gm(GetPdfInfo_gm(stroke));
		}

		/// <summary>Each component times f (0..1): 0.7 gives a darker shade.</summary>
		public abstract PDFColor DarkenColor(float f);

		internal static string N_gm(float v)
		{
			return Converter_gm.ToString_gm(v);
		}
	}

	public class RGBColor : PDFColor
	{
		public float R, G, B;

		/// <summary>Alpha of the System.Drawing colour it came from; 0 means nothing is painted.</summary>
		internal int A_gm = 255;

		public RGBColor(Color color) : this(color.R, color.G, color.B)
		{
			A_gm = color.A;
		}

		public RGBColor(int r, int g, int b)
		{
			// Components are kept in the 0..1 range that PDF operators expect; for example 128
			// becomes 128 / 255 ≈ 0.502.
			R = r / 255f;
			G = g / 255f;
			B = b / 255f;
		}

		internal override ColorType_gm ColorType_gm => ColorType_gm.RGB_gm;

		internal override string GetPdfInfo_gm(bool stroke)
		{
			// Red with stroke set gives "1 0 0 RG" and with stroke cleared gives "1 0 0 rg", for
			// the fill.
			return string.Format("{0} {1} {2} {3}", N_gm(R), N_gm(G), N_gm(B), stroke ? "RG" : "rg");
		}

		public override PDFColor DarkenColor(float f)
		{
			// Each component is scaled back to 0..255, multiplied by f and truncated. For R = 1
			// and f = 0.7 this gives (int)178.5 = 178.
			return new RGBColor((int)(R * 255 * f), (int)(G * 255 * f), (int)(B * 255 * f));
		}
	}

	public class Grayscale : PDFColor
	{
		public float GrayLevel;

		public Grayscale(float level)
		{
			GrayLevel = level;
		}

		internal override ColorType_gm ColorType_gm => ColorType_gm.GRAY_gm;

		internal override string GetPdfInfo_gm(bool stroke)
		{
			return N_gm(GrayLevel) + (stroke ? " G" : " g");
		}

		public override PDFColor DarkenColor(float f)
		{
			return new Grayscale(GrayLevel * f);
		}
	}

	/// <summary>B is the black component.</summary>
	public class CMYKColor : PDFColor
	{
		public float C, M, Y, B;

		public CMYKColor(float c, float m, float y, float k)
		{
			C = c; M = m; Y = y; B = k;
		}

		internal override ColorType_gm ColorType_gm => ColorType_gm.CMYK_gm;

		internal override string GetPdfInfo_gm(bool stroke)
		{
			return string.Format("{0} {1} {2} {3} {4}", N_gm(C), N_gm(M), N_gm(Y), N_gm(B), stroke ? "K" : "k");
		}

		public override PDFColor DarkenColor(float f)
		{
			// Darkening keeps C, M and Y and adds black instead. For B = 0 and f = 0.7 the new
			// black is 1 - 1 × 0.7 = 0.3, and f = 1 leaves B unchanged.
			return new CMYKColor(C, M, Y, 1 - (1 - B) * f);
		}
	}
}
