using System;
using System.Text;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport.Graphics
{
	/// <summary>
	/// Something drawn on a page, and the static helpers that write PDF drawing operators. y values
	/// passed to the path helpers are already in PDF space (bottom-up) unless a name says "top".
	/// </summary>
	public abstract class GraphicsElement
	{
		internal abstract void Draw_gm(ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm);

		internal static void SaveState_gm(ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			cs.Write10_gm("q");
		}

		internal static void RestoreState_gm(ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			cs.Write10_gm("Q");
		}

		static string N(float v)
		{
			return Converter_gm.ToString_gm(v);
		}

		/// <summary>Clips to the box whose top edge is at yTop (PDF space).</summary>
		internal static void ClipRect_gm(BufferStream_gm cs, float x, float yTop, float w, float h)
		{
			RectTo_gm(cs, x, yTop, w, h);
			cs.Write10_gm("W n");
		}

		internal static void RectTo_gm(BufferStream_gm cs, float x, float yTop, float w, float h)
		{
			cs.Write10_gm(string.Format("{0} {1} {2} {3} re", N(x), N(yTop - h), N(w), N(h)));
		}

		internal static void MoveToPoint_gm(BufferStream_gm cs, float x, float y)
		{
			cs.Write10_gm(N(x) + " " + N(y) + " m");
		}

		internal static void LineTo_gm(BufferStream_gm cs, float x, float y)
		{
			cs.Write10_gm(N(x) + " " + N(y) + " l");
		}

		internal static void WritePath_gm(BufferStream_gm cs, GraphicsMode mode, bool close = false)
		{
			bool fill = (mode & GraphicsMode.fill) == GraphicsMode.fill;
			bool stroke = (mode & GraphicsMode.stroke) == GraphicsMode.stroke;
			if (fill && stroke)
				cs.Write10_gm(close ? "b" : "B");
			else if (fill)
				cs.Write10_gm(close ? "h f" : "f");
			else
				cs.Write10_gm(close ? "s" : "S");
		}

		internal static void SetPen_gm(float width, PDFColor color, Element.LineStyle style, ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			cs.Write10_gm(N(width) + " w");
			color.Render_gm(ref cs, true);
			cs.Write10_gm(style == Element.LineStyle.Dot ? "[1 2] 0 d" : style == Element.LineStyle.Dash ? "[3 3] 0 d" : "[] 0 d");
		}

		internal static void SetPen_gm(float width, PDFColor color, DataReports.LineStyle style, ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			SetPen_gm(width, color, style == DataReports.LineStyle.Solid ? Element.LineStyle.Solid :
				style == DataReports.LineStyle.Dot ? Element.LineStyle.Dot : Element.LineStyle.Dash, ref info, ref cs);
		}

		internal static void SetDashArray_gm(ref ContentStream_gm cs, int[] dash)
		{
			cs.Write10_gm(Converter_gm.PdfArray_gm(dash) + " 0 d");
		}

		internal static void SetBrush_gm(PDFColor color, ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			color.Render_gm(ref cs, false);
		}

		/// <summary>Fills a box given in report space (yTop grows downward).</summary>
		internal static void DrawRectFill_gm(float x, float yTop, float w, float h, PDFColor color, ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			SetBrush_gm(color, ref info, ref cs);
			RectTo_gm(cs, x, info.InvertY_gm(yTop), w, h);
			cs.Write10_gm("f");
		}

		/// <summary>An ellipse of radii rx, ry around (cx, cy) in PDF space from four Bezier curves.</summary>
		internal static void DrawCircle_gm(ref ContentStream_gm cs, float cx, float cy, float rx, float ry, GraphicsMode mode)
		{
			const float k = 0.5523f;
			float kx = rx * k, ky = ry * k;
			MoveToPoint_gm(cs, cx + rx, cy);
			Curve_pm(cs, cx + rx, cy + ky, cx + kx, cy + ry, cx, cy + ry);
			Curve_pm(cs, cx - kx, cy + ry, cx - rx, cy + ky, cx - rx, cy);
			Curve_pm(cs, cx - rx, cy - ky, cx - kx, cy - ry, cx, cy - ry);
			Curve_pm(cs, cx + kx, cy - ry, cx + rx, cy - ky, cx + rx, cy);
			WritePath_gm(cs, mode, true);
		}

		static void Curve_pm(BufferStream_gm cs, float x1, float y1, float x2, float y2, float x3, float y3)
		{
			cs.Write10_gm(string.Join(" ", N(x1), N(y1), N(x2), N(y2), N(x3), N(y3), "c"));
		}

		/// <summary>
		/// Turns what follows by deg counter-clockwise and moves the point (x, yTop) of report space
		/// to (x + dx, yTop - dy).
		/// </summary>
		internal static void DrawRotateMatrix_gm(float x, float yTop, float dx, float dy, float deg, ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			double r = deg * Math.PI / 180;
			float cos = (float)Math.Round(Math.Cos(r), 6), sin = (float)Math.Round(Math.Sin(r), 6);
			float px = x, py = info.InvertY_gm(yTop);
			float tx = x + dx, ty = info.InvertY_gm(yTop - dy);
			float e = tx - (cos * px - sin * py), f = ty - (sin * px + cos * py);
			cs.Write10_gm(string.Join(" ", N(cos), N(sin), N(-sin), N(cos), N(e), N(f), "cm"));
		}

		/// <summary>Adds the font to the page's resources and selects it; returns the registered font.</summary>
		internal static PDFFont SetFont_gm(PDFFont font, float size, ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			font = info.AddFont_gm(font);
			cs.Write10_gm(string.Format("/{0} {1} Tf", font.NameRef_gm, N(size)));
			return font;
		}

		internal static PDFFont SetFont_gm(PDFFont font, float size, ref PageInfo_gm info, ref StringBuilder sb)
		{
			font = info.AddFont_gm(font);
			sb.Append(string.Format("/{0} {1} Tf ", font.NameRef_gm, N(size)));
			return font;
		}

		/// <summary>One text run at (x, y); with underline a line of underlineWidth is stroked below it.</summary>
		internal static void PathText_gm(BufferStream_gm cs, float x, float y, float underlineWidth, string pdfText, bool underline = false)
		{
			cs.Write10_gm("BT");
			cs.Write10_gm(N(x) + " " + N(y) + " Td");
			cs.Write10_gm(pdfText + " Tj");
			cs.Write10_gm("ET");
			if (underline)
			{
				MoveToPoint_gm(cs, x, y - 1.5f);
				LineTo_gm(cs, x + underlineWidth, y - 1.5f);
				cs.Write10_gm("S");
			}
		}

		internal static bool IsRightToLeft_gm(string text)
		{
			foreach (char c in text)
			{
				if ((c >= 0x0590 && c <= 0x08FF) || (c >= 0xFB1D && c <= 0xFEFC))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Visual order for right-to-left text: the characters are reversed, while runs of digits and
		/// Latin letters keep their own order.
		/// </summary>
		internal static string SetRightToLeft_gm(ref string text)
		{
			if (!IsRightToLeft_gm(text))
				return text;
			StringBuilder sb = new StringBuilder(text.Length);
			int i = text.Length - 1;
			while (i >= 0)
			{
				if (IsRightToLeft_gm(text[i].ToString()) || char.IsWhiteSpace(text[i]) || char.IsPunctuation(text[i]))
				{
					sb.Append(text[i--]);
					continue;
				}
				int end = i;
				while (i >= 0 && !IsRightToLeft_gm(text[i].ToString()) && !char.IsWhiteSpace(text[i]))
					i--;
				sb.Append(text, i + 1, end - i);
			}
			return sb.ToString();
		}

		/// <summary>Joins Arabic letters into their presentation forms (cached per document run).</summary>
		internal static string DoArabicShaping_gm(ref string text)
		{
			if (DocumentBase.SkipArabicShapping || !IsRightToLeft_gm(text))
				return text;
			return TextShapping_gm.Shape_gm(text);
		}
	}
}
