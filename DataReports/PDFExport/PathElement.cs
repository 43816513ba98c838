/*
 * Replays a GDI+ path as PDF path operators on a content stream, then paints it in the given mode
 * or makes it the clipping path.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	/// <summary>A GDI+ path (in PDF space) painted, or used as a clip, on a page.</summary>
	internal class PathElement : GraphicsElement
	{
		internal GraphicsPath path_gm;
		internal GraphicsMode mode_gm;
		internal bool clip_gm;

		internal PathElement(GraphicsPath path, GraphicsMode mode, bool clip)
		{
			path_gm = path;
			mode_gm = mode;
			clip_gm = clip;
		}

		internal override void Draw_gm(ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			PointF[] pts = path_gm.PathPoints;
			byte[] types = path_gm.PathTypes;
			for (int i = 0; i < pts.Length; i++)
			{
				// The low three bits give the point type: 0 starts a figure, 3 is a Bézier point,
				// and anything else draws a line. A Bézier point without two more points after it
				// also falls back to a line.
				int t = types[i] & 0x07;
				if (t == 0)
					MoveToPoint_gm(cs, pts[i].X, pts[i].Y);
				else if (t == 3 && i + 2 < pts.Length)
				{
					cs.Write10_gm(string.Join(" ", Converter_gm.ToString_gm(pts[i].X), Converter_gm.ToString_gm(pts[i].Y), Converter_gm.ToString_gm(pts[i + 1].X),
						Converter_gm.ToString_gm(pts[i + 1].Y), Converter_gm.ToString_gm(pts[i + 2].X), Converter_gm.ToString_gm(pts[i + 2].Y), "c"));
					// A curve uses three points, so i skips them, and the close flag below is read
					// from the curve's end point.
					i += 2;
				}
				else
					LineTo_gm(cs, pts[i].X, pts[i].Y);
				if ((types[i] & 0x80) != 0)
					cs.Write10_gm("h");
			}
			if (clip_gm)
				cs.Write10_gm(path_gm.FillMode == FillMode.Alternate ? "W* n" : "W n");
			else
				WritePath_gm(cs, mode_gm);
		}
	}
}
