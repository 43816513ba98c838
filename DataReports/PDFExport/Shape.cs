/*
 * Draws a shape control as a rectangle or an ellipse in points. The shape is always stroked with
 * the control's pen, and also filled when a back color other than Transparent is set.
 */
using DataReports.PDFExport.Element;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	internal class Shape
	{
		internal Shape()
		{ }

		internal static void Draw(float left_pm, float top_pm, ControlContext context_pm, ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
		{
			float X = context_pm.X * 72f + left_pm;
			// Inches become points by multiplying by 72. Y goes through InvertY_gm once here, so
			// RectTo_gm and DrawCircle_gm both receive the converted value.
			float Y = info_pm.InvertY_gm(context_pm.Y * 72f + top_pm);
			float Width = context_pm.Width * 72f;
			float Height = context_pm.Height * 72f;
			GraphicsMode mode = GraphicsMode.stroke;

			Graphics.GraphicsElement.SetPen_gm(context_pm.LineWeight * 0.72f, new Graphics.RGBColor(context_pm.LineColor), DRGraphicElement.ConvertLineStyle(context_pm.LineStyle), ref info_pm, ref cs_pm);
			// Stroke always applies. Fill is added only when the back color differs from
			// Color.Transparent, and the brush is set before the path is written.
			if (context_pm.BackColor != System.Drawing.Color.Transparent)
			{
				mode |= GraphicsMode.fill;
				DataReports.PDFExport.Graphics.GraphicsElement.SetBrush_gm(new Graphics.RGBColor(context_pm.BackColor), ref info_pm, ref cs_pm);
			}
			if (context_pm.ShapeStyle == ShapeStyle.Rectangle)
			{
				Graphics.GraphicsElement.RectTo_gm(cs_pm, X, Y, Width, Height);
				Graphics.GraphicsElement.WritePath_gm(cs_pm, mode, false);
			}
			else
			{
				// Half the width and half the height serve as the two radii, so a 2 by 1 inch box
				// gives radii of 72 and 36 points.
				float x_extent = Width / 2;
				float y_extent = Height / 2;

				// The centre is half the width and height in from X,Y; Y is already in PDF space,
				// where the box extends downward.
				Graphics.GraphicsElement.DrawCircle_gm(ref cs_pm, X + x_extent, Y - y_extent, x_extent, y_extent, mode);
			}
		}
	}
}
