/*
 * Draws one run of text at a point in a single color, optionally underlined, shaping and
 * reordering it first when it reads right to left.
 */
using System.Drawing;
using DataReports.PDFExport.Graphics;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	internal class Text
	{
		internal Text()
		{ }

		internal static void Draw(float x_pm, float y_pm, string text_pm, Color textcolor_pm, PDFFont font_pm, float fontsize_pm, bool underline_pm, bool rightToleft_pm, ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
		{
			if (rightToleft_pm)
			{
				// Shaping runs before reordering, so the reordered string already holds the joined
				// letter forms.
				text_pm = Graphics.GraphicsElement.DoArabicShaping_gm(ref text_pm);
				text_pm = Graphics.GraphicsElement.SetRightToLeft_gm(ref text_pm);
			}

			font_pm = info_pm.AddFont_gm(font_pm);//get Document Font[same family & style]
			font_pm = Graphics.GraphicsElement.SetFont_gm(font_pm, fontsize_pm, ref info_pm, ref cs_pm);
			// The text is registered with the font returned by SetFont_gm, which is the one the
			// content stream now uses.
			font_pm.RegisterText_gm(text_pm);
			Graphics.GraphicsElement.SetBrush_gm(new Graphics.RGBColor(textcolor_pm), ref info_pm, ref cs_pm);
			if (!underline_pm)
			{
				Graphics.GraphicsElement.PathText_gm(cs_pm, x_pm, info_pm.InvertY_gm(y_pm), 0, font_pm.ConvertToPDFText_gm(text_pm), false);
			}
			else
			{
				// The underline pen is 0.72 wide, or 1.08 when the style is exactly Bold. Bold
				// combined with another flag keeps 0.72.
				float weight = 0.72f;

				if (font_pm.Style_gm == FontStyle.Bold)
				{
					weight = 1.08f;
				}

				Graphics.GraphicsElement.SetPen_gm(weight, new Graphics.RGBColor(textcolor_pm), Element.LineStyle.Solid, ref info_pm, ref cs_pm);
				// The underline length is the text's measured width at fontsize_pm, while the
				// plain path passes 0.
				Graphics.GraphicsElement.PathText_gm(cs_pm, x_pm, info_pm.InvertY_gm(y_pm), font_pm.GetTextWidth(text_pm, fontsize_pm), font_pm.ConvertToPDFText_gm(text_pm), true);
			}
		}
	}
}
