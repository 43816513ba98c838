using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	/// <summary>Strokes a report control's border: each side with its own style and colour.</summary>
	internal static class PDFBorder
	{
		/// <summary>x, yTop in report space (points); a null border or a None/transparent side draws nothing.</summary>
		internal static void Draw(float x, float yTop, float w, float h, Border border, ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			if (border == null)
				return;
			float top = info.InvertY_gm(yTop), bottom = info.InvertY_gm(yTop + h);
			Side_pm(border.BorderTopStyle.ToString(), border.BorderTopColor, x, top, x + w, top, 0, -1, ref info, ref cs);
			Side_pm(border.BorderBottomStyle.ToString(), border.BorderBottomColor, x, bottom, x + w, bottom, 0, 1, ref info, ref cs);
			Side_pm(border.BorderLeftStyle.ToString(), border.BorderLeftColor, x, top, x, bottom, 1, 0, ref info, ref cs);
			Side_pm(border.BorderRightStyle.ToString(), border.BorderRightColor, x + w, top, x + w, bottom, -1, 0, ref info, ref cs);
		}

		/// <summary>(nx, ny) points into the box; a double style draws a second line 2 pt inside.</summary>
		static void Side_pm(string style, System.Drawing.Color color, float x1, float y1, float x2, float y2, float nx, float ny, ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			if (style == "None" || color.A == 0)
				return;
			float width = style.StartsWith("ExtraThick") || style == "ExThickTnThin" ? 2.25f : style.StartsWith("Thick") ? 1.5f : 0.75f;
			GraphicsElement.SetPen_gm(width, new RGBColor(color), Element.LineStyle.Solid, ref info, ref cs);
			if (style.EndsWith("DashDotDot")) cs.Write10_gm("[3 2 1 2 1 2] 0 d");
			else if (style.EndsWith("DashDot") || style == "DashDotStroked") cs.Write10_gm("[3 2 1 2] 0 d");
			else if (style.EndsWith("Dash")) cs.Write10_gm("[3 3] 0 d");
			else if (style.EndsWith("Dot")) cs.Write10_gm("[1 2] 0 d");
			GraphicsElement.MoveToPoint_gm(cs, x1, y1);
			GraphicsElement.LineTo_gm(cs, x2, y2);
			if (style.Contains("Double") || style.StartsWith("ThinThick") || style == "Triple" || style == "ExThickTnThin")
			{
				GraphicsElement.MoveToPoint_gm(cs, x1 + 2 * nx, y1 + 2 * ny);
				GraphicsElement.LineTo_gm(cs, x2 + 2 * nx, y2 + 2 * ny);
			}
			GraphicsElement.WritePath_gm(cs, GraphicsMode.stroke);
		}
	}
}
