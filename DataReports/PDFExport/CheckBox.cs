/*
 * Draws a check box control into a PDF content stream. The control's coordinates are scaled by 72
 * and offset by the given left and top. Drawing happens inside a saved graphics state that is
 * clipped to the control's rectangle: background fill, a 9 by 9 box, a tick when checked, then the
 * label text. The border is drawn only after that state is restored.
 */
using DataReports.PDFExport;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	/// <summary>
	/// Summary for CheckBox.
	/// </summary>
	internal class CheckBox
	{
		internal static void Draw(float left_pm, float top_pm, ControlContext context_pm,
			ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
		{
			// Example: with X = 0.5 and left_pm = 36, x = 0.5 * 72 + 36 = 72. The width and height
			// are scaled the same way, but without the offset.
			float x = context_pm.X * 72 + left_pm;
			float y = context_pm.Y * 72 + top_pm;
			float width = context_pm.Width * 72;
			float height = context_pm.Height * 72;
            System.Drawing.RectangleF stringBound = context_pm.StringBound_zm;
			// The box position is relative to the control's scaled origin, not to the page.
			float checkX = x + context_pm.CheckBound_zm.X  * 72;
			float checkY = y + context_pm.CheckBound_zm.Y  * 72;

			GraphicsElement.SaveState_gm(ref info_pm, ref cs_pm);
			// The clip takes the top edge converted through InvertY_gm, so nothing drawn
			// afterwards spills outside the control.
			GraphicsElement.ClipRect_gm(cs_pm, x, info_pm.InvertY_gm(y), width, height);

			// background
			if (context_pm.BackColor != System.Drawing.Color.Transparent)
			{
				GraphicsElement.DrawRectFill_gm(x, y, width, height, new RGBColor(context_pm.BackColor), ref info_pm, ref cs_pm);
			}

			// check: a thin solid black box, whatever pen an earlier control left set
			GraphicsElement.SetPen_gm(0.72f, PDFColor.Black, Element.LineStyle.Solid, ref info_pm, ref cs_pm);
			// The box is a fixed 9 by 9 units at the check position, whatever the control's size.
			GraphicsElement.RectTo_gm(cs_pm, checkX, info_pm.InvertY_gm(checkY), 9, 9);
			GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.stroke);
			if (context_pm.Checked)
			{
				// The tick sits 1 unit right of the box's left edge and 7 units below its top,
				// which places its baseline inside the 9 unit box.
				RenderTick_pm(checkX + 1, info_pm.InvertY_gm(checkY + 7), ref info_pm, ref cs_pm);
			}

			RenderText_pm(x + stringBound.X * 72, y + stringBound.Y * 72,
                stringBound.Width * 72, stringBound.Height * 72, context_pm, ref info_pm, ref cs_pm);

			// The state is restored before the border is drawn, so the border falls outside the
			// clipping region set above.
			GraphicsElement.RestoreState_gm(ref info_pm, ref cs_pm);

			// border
			PDFBorder.Draw(x, y, width, height, context_pm.Border, ref info_pm, ref cs_pm);
		}

		#region Render Functions

		/// <summary>
		/// The inset applied on every side of the label. It is a shared static, so changing it
		/// affects every check box drawn afterwards.
		/// </summary>
		internal static float pad = 1f;
		private static void RenderText_pm(float x_pm, float y_pm, float width_pm, float height_pm, ControlContext context_pm,
			ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
		{
			System.Drawing.Font font = context_pm.Font;

			TextStyle style = new TextStyle(
				info_pm.AddFont_gm(font),
				font.SizeInPoints,
				new RGBColor(context_pm.ForeColor));

			InputInfoList_gm inputList = new InputInfoList_gm();
			inputList.Add_gm(new InputText_gm(context_pm.Text, style, context_pm.RightToLeft));
			TextBuilder_gm builder = new TextBuilder_gm(inputList, 0, 0, 0, 0,
				DRGraphicElement.ConvertAlignment(context_pm.TextAlign, context_pm.RightToLeft, 0), context_pm.RightToLeft);
			// The text wraps to the label width less the padding on both sides.
			builder.Measure_gm(width_pm - (2 * pad), style);
			float height = builder.MeasuredHeight_gm;

			float yShift = 0;
			// The text is shifted only when it fits with its padding; taller text stays
			// top-aligned. Example: with height_pm = 20, a measured height of 10 and pad = 1, a
			// Middle alignment gives (20 - 12) / 2 = 4, and a Bottom alignment gives 8.
			if (height + 2 * pad < height_pm)
			{
				if (context_pm.TextAlign == System.Drawing.ContentAlignment.MiddleLeft ||
					context_pm.TextAlign == System.Drawing.ContentAlignment.MiddleCenter ||
					context_pm.TextAlign == System.Drawing.ContentAlignment.MiddleRight)
				{
					yShift = (height_pm - (height + 2 *  pad)) / 2;
				}
				else if (context_pm.TextAlign == System.Drawing.ContentAlignment.BottomLeft ||
						context_pm.TextAlign == System.Drawing.ContentAlignment.BottomCenter ||
						context_pm.TextAlign == System.Drawing.ContentAlignment.BottomRight)
				{
					yShift = height_pm - (height + 2 * pad);
				}
			}
			TextLineList_gm lineList = builder.LineList_gm;
			// Draws every measured line, from index 0 through Size_gm, applying pad as both
			// insets.
			TextBuilder_gm.Draw_gm(
				ref info_pm, ref cs_pm, lineList,
				0, lineList.Size_gm, x_pm, y_pm + yShift, pad, pad, context_pm.RightToLeft);
		}

		private static void RenderTick_pm(float x_pm, float y_pm, ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
		{
			// The document's check-box font: ZapfDingbats, or an embedded Wingdings under a conformance level.
			PDFFont font = info_pm.AddFont_gm(DocumentBase.DefaultCheckFont);
			// The tick glyph is always drawn at size 8 in black, independent of the control's own
			// font and colours.
			GraphicsElement.SetFont_gm(font, 8, ref info_pm, ref cs_pm);
			GraphicsElement.SetBrush_gm(new RGBColor(System.Drawing.Color.Black), ref info_pm, ref cs_pm);
            // The check mark is "4" in ZapfDingbats and code 0xFC in Wingdings; where Wingdings is not
            // installed, the font that stands in for it (DejaVu Sans on Debian) draws U+2714.
            GraphicsElement.PathText_gm(cs_pm, x_pm, y_pm, 0, font.ConvertToPDFText_gm(!font.IsEmbedded ? "4" : font.FontName_gm == "Wingdings" ? "\u00FC" : "\u2714"));
		}

		#endregion

	}
}
