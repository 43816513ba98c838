/*
 * Draws a cross-section control onto a PDF page content stream, either as a single vertical line
 * or as a box whose edges are open or closed according to its vertex setting. Draw converts the
 * control's inch geometry to points at 72 per inch and offsets it by the section origin. It can
 * also stretch the control up to an earlier row's Y. The pen is set once and serves every stroke
 * that follows. Every Y passes through InvertY_gm before it reaches the content stream.
 */
using DataReports.PDFExport;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
    /// <summary>
    /// Summary description for CrossSection.
    /// </summary>
    internal class CrossSection
    {
        /// <summary>
        /// The class has no fields and the constructor does nothing; all drawing goes through the
        /// static Draw.
        /// </summary>
        internal CrossSection()
        {

        }

        /// <summary>
        /// lastRowY is compared with and subtracted from y, so it is a top-down point value on the
        /// same scale; zero or negative keeps the control's own top and height.
        /// </summary>
        internal static void Draw(float left_pm, float top_pm, float lastRowY, ControlContext context_pm,
            ref PageInfo_gm info_pm, ref ContentStream_gm cs_pm)
        {
            float x = context_pm.X * 72 + left_pm;
            float y = context_pm.Y * 72 + top_pm;
            float width = context_pm.Width * 72;
            float height = context_pm.Height * 72;

            // A positive lastRowY stretches the box upward to that Y while its bottom edge stays
            // fixed. For example, y = 200, lastRowY = 150 and height 20 become y = 150 and height
            // 70.
            if (lastRowY > 0)
            {
                float della = y - lastRowY;
                y = lastRowY;
                height = height + della;
            }

            // The line weight is scaled by 0.72 before use as the pen width.
            GraphicsElement.SetPen_gm(context_pm.LineWeight * 0.72f, new RGBColor(context_pm.LineColor),
                DRGraphicElement.ConvertLineStyle(context_pm.LineStyle), ref info_pm, ref cs_pm);

            // Line Process
            if (context_pm.ControlType == ControlType.CrossSectionLine)
            {
                // Only the left edge is drawn, from the possibly stretched top down to the bottom;
                // Width and BackColor play no part in this case.
                GraphicsElement.MoveToPoint_gm((BufferStream_gm)cs_pm, x, info_pm.InvertY_gm(y));
                GraphicsElement.LineTo_gm((BufferStream_gm)cs_pm, x, info_pm.InvertY_gm(y + height));
                GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.stroke);

                return;
            }

            // background
            if (context_pm.BackColor != System.Drawing.Color.Transparent)
            {
                GraphicsElement.DrawRectFill_gm(x, y, width, height, new RGBColor(context_pm.BackColor), ref info_pm, ref cs_pm);
            }

            // Center draws a closed box. Left leaves the bottom edge open, Right leaves the top
            // edge open, and any other value draws only the two side edges.
            if (context_pm.Vertex_zm == CrossSectionVertex_zm.Center)
            {
                // RectTo_gm receives the already inverted top edge, while DrawRectFill_gm above is
                // given the top-down y.
                GraphicsElement.RectTo_gm(cs_pm, x, info_pm.InvertY_gm(y), width, height);
                GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.stroke);
            }
            else if (context_pm.Vertex_zm == CrossSectionVertex_zm.Left)
            {
                // The path runs up the left side, across the top and down the right side, so one
                // stroke draws all three edges.
                GraphicsElement.MoveToPoint_gm((BufferStream_gm)cs_pm, x, info_pm.InvertY_gm(y + height));
                GraphicsElement.LineTo_gm((BufferStream_gm)cs_pm, x, info_pm.InvertY_gm(y));
                GraphicsElement.LineTo_gm((BufferStream_gm)cs_pm, x + width, info_pm.InvertY_gm(y));
                GraphicsElement.LineTo_gm((BufferStream_gm)cs_pm, x + width, info_pm.InvertY_gm(y + height));
                GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.stroke);
            }
            else if (context_pm.Vertex_zm == CrossSectionVertex_zm.Right)
            {
                // This mirrors the Left case: down the left side, across the bottom and up the
                // right side.
                GraphicsElement.MoveToPoint_gm((BufferStream_gm)cs_pm, x, info_pm.InvertY_gm(y));
                GraphicsElement.LineTo_gm((BufferStream_gm)cs_pm, x, info_pm.InvertY_gm(y + height));
                GraphicsElement.LineTo_gm((BufferStream_gm)cs_pm, x + width, info_pm.InvertY_gm(y + height));
                GraphicsElement.LineTo_gm((BufferStream_gm)cs_pm, x + width, info_pm.InvertY_gm(y));
                GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.stroke);
            }
            else
            {
                // Each side is stroked as its own path, so no segment joins the two edges.
                GraphicsElement.MoveToPoint_gm((BufferStream_gm)cs_pm, x, info_pm.InvertY_gm(y));
                GraphicsElement.LineTo_gm((BufferStream_gm)cs_pm, x, info_pm.InvertY_gm(y + height));
                GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.stroke);
                GraphicsElement.MoveToPoint_gm((BufferStream_gm)cs_pm, x + width, info_pm.InvertY_gm(y));
                GraphicsElement.LineTo_gm((BufferStream_gm)cs_pm, x + width, info_pm.InvertY_gm(y + height));
                GraphicsElement.WritePath_gm(cs_pm, GraphicsMode.stroke);
            }
        }

    }
}
