/*
 * Draws a text box control: the background, then text laid out inside a padding of pad points and
 * clipped to the box, then the border. Render_pm measures the text with TextBuilder_gm and works
 * out how far to push it for middle or far alignment in the rotated frame. For 90, 180 and 270
 * degree text it rotates the graphics state before drawing the lines.
 */
using DataReports.PDFExport.Element;
using System.Drawing;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	internal class TextBox
	{
		/// <summary>
		/// Inset in points on each side; the text is measured 2 * pad narrower than the box.
		/// </summary>
		internal static float pad;
		static TextBox()
		{
			pad = 1f;
		}

		internal static void Draw(float left_pm, float top_pm, ControlContext context_pm, ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
		{
			float X = context_pm.X * 72f + left_pm;
			float Y = context_pm.Y * 72f + top_pm;

			float Width = context_pm.Width * 72f;
			float Height = context_pm.Height * 72f;

			// RestoreState_gm drops the clip before PDFBorder.Draw runs, so the border is not cut
			// off at the box edge.
			Graphics.GraphicsElement.SaveState_gm(ref info_pm, ref cs_pm);
			Graphics.GraphicsElement.ClipRect_gm(cs_pm, X, info_pm.InvertY_gm(Y), Width, Height);
			if (context_pm.BackColor != System.Drawing.Color.Transparent)
			{
				Graphics.GraphicsElement.DrawRectFill_gm(X, Y, Width, Height, new Graphics.RGBColor(context_pm.BackColor), ref info_pm, ref cs_pm);
			}
			Render_pm(X, Y, Width, Height, ref context_pm, ref info_pm, ref cs_pm);
			Graphics.GraphicsElement.RestoreState_gm(ref info_pm, ref cs_pm);

			PDFBorder.Draw(X, Y, Width, Height, context_pm.Border, ref info_pm, ref cs_pm);
		}

		private static void Render_pm(float x_pm, float y_pm, float width_pm, float height_pm, ref ControlContext context_pm, ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
		{
			Font font = context_pm.Font;
			TextStyle texstyle = new TextStyle(info_pm.AddFont_gm(font), font.SizeInPoints, new RGBColor(context_pm.ForeColor));
			Angle angle = context_pm.TextAngle;
			// width and height keep the unrotated size; the rotation offsets below need
			// them after width_pm and height_pm are swapped.
			float width = width_pm;
			float height = height_pm;

			// At 90 and 270 degrees the lines run along the box's height, so the measuring width
			// and the available height trade places.
			if (angle == Angle._90 || angle == Angle._270)
			{
				width_pm = height;
				height_pm = width;
			}
			InputInfoList_gm inputlist = new InputInfoList_gm();
			inputlist.Add_gm(new InputText_gm(context_pm.Text, texstyle, context_pm.RightToLeft));

			TextBuilder_gm builder = new TextBuilder_gm(inputlist, 0, 0, 0, 0, DRGraphicElement.ConvertAlignment(context_pm.TextAlign, context_pm.RightToLeft, angle), context_pm.RightToLeft);
			builder.Measure_gm(width_pm - 2f * pad, texstyle, false, true);
			float dy = builder.MeasuredHeight_gm;
			float t_pad = 0.0f;
			// t_pad is used only when the text plus padding is shorter than the available height;
			// otherwise it stays 0 and the clip cuts the overflow. With height 100, dy 40 and pad
			// 1, centring gives (100 - 42) / 2 = 29, and far alignment gives 58.
			if (dy + 2f * pad < height_pm)
			{
				if (angle == Angle._0)
				{
					if (context_pm.TextAlign == ContentAlignment.MiddleLeft || context_pm.TextAlign == ContentAlignment.MiddleCenter || context_pm.TextAlign == ContentAlignment.MiddleRight)
					{
						t_pad = (height_pm - (dy + 2f * pad)) / 2f;
					}
					else if (context_pm.TextAlign == ContentAlignment.BottomLeft || context_pm.TextAlign == ContentAlignment.BottomCenter || context_pm.TextAlign == ContentAlignment.BottomRight)
					{
						t_pad = height_pm - (dy + 2f * pad);
					}
				}
				else if (angle == Angle._90)
				{
					// At 90 degrees the box's column decides placement along the text's height:
					// center-column alignments are centred, and right-column ones go to the far
					// end.
					if (context_pm.TextAlign == ContentAlignment.TopCenter || context_pm.TextAlign == ContentAlignment.MiddleCenter || context_pm.TextAlign == ContentAlignment.BottomCenter)
					{
						t_pad = (height_pm - (dy + 2f * pad)) / 2f;
					}
					else if (context_pm.TextAlign == ContentAlignment.TopRight || context_pm.TextAlign == ContentAlignment.MiddleRight || context_pm.TextAlign == ContentAlignment.BottomRight)
					{
						t_pad = height_pm - (dy + 2f * pad);
					}
				}
				else if (angle == Angle._180)
				{
					// At 180 degrees middle rows are centred, and top rows go to the far end
					// because the frame is upside down.
					if (context_pm.TextAlign == ContentAlignment.MiddleLeft || context_pm.TextAlign == ContentAlignment.MiddleCenter || context_pm.TextAlign == ContentAlignment.MiddleRight)
					{
						t_pad = (height_pm - (dy + 2f * pad)) / 2f;
					}
					else if (context_pm.TextAlign == ContentAlignment.TopLeft || context_pm.TextAlign == ContentAlignment.TopCenter || context_pm.TextAlign == ContentAlignment.TopRight)
					{
						t_pad = height_pm - (dy + 2f * pad);
					}
				}
				else if (angle == Angle._270)
				{
					// At 270 degrees center columns are centred, and left-column alignments go to
					// the far end.
					if (context_pm.TextAlign == ContentAlignment.TopCenter || context_pm.TextAlign == ContentAlignment.MiddleCenter || context_pm.TextAlign == ContentAlignment.BottomCenter)
					{
						t_pad = (height_pm - (dy + 2f * pad)) / 2f;
					}
					else if (context_pm.TextAlign == ContentAlignment.TopLeft || context_pm.TextAlign == ContentAlignment.MiddleLeft || context_pm.TextAlign == ContentAlignment.BottomLeft)
					{
						t_pad = height_pm - (dy + 2f * pad);
					}
				}
			}
			TextLineList_gm textlines = builder.LineList_gm;
			if (angle != Angle._0)
			{
				// This second saved state holds only the rotation, which is dropped right after
				// the lines are drawn, while the clip from Draw stays in force.
				Graphics.GraphicsElement.SaveState_gm(ref info_pm, ref cs_pm);

				if (angle == Angle._90)
				{
					// The offsets use the unrotated width and height saved earlier, not the
					// swapped width_pm and height_pm.
					Graphics.GraphicsElement.DrawRotateMatrix_gm(x_pm, y_pm, 0, -height, 90, ref info_pm, ref cs_pm);
				}
				else if (angle == Angle._180)
				{
					Graphics.GraphicsElement.DrawRotateMatrix_gm(x_pm, y_pm, width, -height, 180, ref info_pm, ref cs_pm);
				}
				else if (angle == Angle._270)
				{
					Graphics.GraphicsElement.DrawRotateMatrix_gm(x_pm, y_pm, width, 0f, 270, ref info_pm, ref cs_pm);
				}
			}
			// Draws every line from 0 to Size_gm, starting t_pad below y_pm and inset by pad on
			// both axes.
			TextBuilder_gm.Draw_gm(ref info_pm, ref cs_pm, textlines, 0, textlines.Size_gm, x_pm, y_pm + t_pad, pad, pad, context_pm.RightToLeft);
			if (angle != Angle._0)
			{
				Graphics.GraphicsElement.RestoreState_gm(ref info_pm, ref cs_pm);
			}
		}
	}
}
