/*
 * Strokes a straight line between a control's two end points: each point is scaled by 72, shifted
 * by the offsets and flipped with InvertY_gm, then the pen is set and a move, line-to and stroke
 * are written to the content stream.
 */
using DataReports;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
    class Line
    {
        internal Line()
        {
        }

        internal static void Draw(float left,
            float top,
            ControlContext context,
            ref PageInfo_gm info,
            ref ContentStream_gm cs)
        {
            float x1 = context.X1 * 72f + left;
            float y1 = info.InvertY_gm(context.Y1 * 72f + top);

            float x2 = context.X2 * 72f + left;
            float y2 = info.InvertY_gm(context.Y2 * 72f + top);
            // Line weight is scaled by 0.72, so a weight of 1 gives a pen width of 0.72.
            GraphicsElement.SetPen_gm(
                context.LineWeight * 0.72f,
                new RGBColor(context.LineColor), DRGraphicElement.ConvertLineStyle(context.LineStyle),
                ref info,
                ref cs);

            GraphicsElement.MoveToPoint_gm(cs, x1, y1);
            GraphicsElement.LineTo_gm(cs, x2, y2);
            GraphicsElement.WritePath_gm(cs, GraphicsMode.stroke, false);
        }
    }
}
