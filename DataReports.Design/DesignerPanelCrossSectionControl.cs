/*
 * Draws cross-section boxes and lines over the section designers and keeps one hit-test shape per
 * control in _hitTestPaths_pm for mouse picking. Each render call first resets that control's
 * entry, then walks _DesignSections_pm in display order from the start section to the end section.
 * It draws one piece per section and adds a matching outline to the control's shape, so
 * HitTestCSC_pm can only find what the last paint produced. The bound and end-section helpers
 * convert between a control's start or end section coordinates and panel coordinates, using each
 * designer's TranslatePoint and ClipBody.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using DataReports;

namespace DataReports.Design
{
    partial class DesignerPanel
    {
        /// <summary>
        /// Returns the first control whose hit shape contains the point, in dictionary order, not
        /// by paint order.
        /// </summary>
        private obtaDexControl HitTestCSC_pm(Int32 x, Int32 y)
        {
            foreach (DataReports.obtaDexControl control in _hitTestPaths_pm.Keys)
            {
                object obj = _hitTestPaths_pm[control];
                // A null entry means no piece of the control was inside a visible body during the
                // last paint, so the control cannot be hit.
                if (obj != null)
                {
                    // A box that fits inside one section stores a Region ring. Multi-section boxes
                    // and all lines store a GraphicsPath made of one closed strip per drawn piece.
                    if (obj is GraphicsPath)
                    {
                        GraphicsPath gp = obj as GraphicsPath;
                        // The point is in panel coordinates, the same as the mouse event, because
                        // the shapes were built from TranslatePoint and ClipBody values.
                        if (!gp.IsVisible(x, y)) continue;

                        return control;
                    }
                    else if (obj is Region)
                    {
                        Region r = obj as Region;
                        if (r.IsVisible(new PointF((float)x, (float)y))) return control;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Disposes the previous shape and leaves a null entry. The renderer fills it again only if
        /// some part of the control is visible.
        /// </summary>
        private void ResetHitTestPaths_pm(obtaDexControl c)
        {
            if (_hitTestPaths_pm.ContainsKey(c))
            {
                object obj = _hitTestPaths_pm[c];
                if (obj is GraphicsPath)
                {
                    ((GraphicsPath)obj).Dispose();
                }
                else if (obj is Region)
                {
                    ((Region)obj).Dispose();
                }
                // The key is kept with a null value. The UpdateHitTestPath_pm overloads read
                // _hitTestPaths_pm[c] directly, and that read would throw if the key were missing,
                // so rendering has to reset first.
                _hitTestPaths_pm[c] = null;
            }
            else
            {
                // This branch runs the first time a control is rendered.
                _hitTestPaths_pm.Add(c, null);
            }
        }

        /// <summary>
        /// Hit area is a ring 3 pixels wide around the box edge, so the inside of the box does not
        /// catch clicks.
        /// </summary>
        private void UpdateHitTestPath_pm(obtaDexControl c, RectangleF bound)
        {
            // Half of the 3-pixel ring width. For bound (10, 20, 100, 50), outBox is (8.5, 18.5,
            // 103, 53) and inBox is (11.5, 21.5, 97, 47). The Xor leaves only the band between
            // them.
            float expand = 1.5f;
            RectangleF outBox = bound;
            RectangleF inBox = bound;
            outBox.Inflate(expand, expand);
            inBox.Inflate(-expand, -expand);
            Region r = new Region(outBox);
            r.Xor(inBox);
            // The ring replaces the null left by ResetHitTestPaths_pm, so nothing is leaked here.
            _hitTestPaths_pm[c] = r;
        }

        /// <summary>
        /// Returns the box in the start section's coordinates, with tm_pm set to that section's
        /// TranslatePoint. If the start section is not found, the result is (0, 0, Width, 0) and
        /// tm_pm is empty. If the end section is not found after the start, the height stays 0.
        /// </summary>
        internal RectangleF GetCrossSectionBoxBound(CrossSectionBox csb, out PointF tm_pm)
        {
            tm_pm = PointF.Empty;
            RectangleF bound = new RectangleF(0, 0, csb.Width, 0);
            Boolean startFound_pm = false;
            
            foreach (DesignerSection ds in _DesignSections_pm)
            {
                if (!startFound_pm && ds.Section == csb.StartSection)
                {
                    tm_pm = ds.TranslatePoint;
                    bound.X = csb.StartPointX;
                    bound.Y = csb.StartPointY;
                    startFound_pm = true;
                }

                // This is tested in the same iteration as the start, so a box that starts and ends
                // in one section also gets its height here.
                if (startFound_pm && ds.Section == csb.EndSection)
                {
                    // The end section's body top plus the end Y, converted into the start
                    // section's coordinates.
                    bound.Height = (ds.ClipBody.Top + csb.EndPointY
                        - bound.Y - tm_pm.Y);
                    break;
                }
            }

            return bound;
        }

        internal RectangleF GetCrossSectionLineBound(CrossSectionLine csl, out PointF tm_pm)
        {
            tm_pm = PointF.Empty;
            // A line's bound has a fixed width of 3 pixels. Its height is computed the same way as
            // the box's.
            RectangleF bound = new RectangleF(0, 0, 3, 0);
            Boolean startFound_pm = false;

            foreach (DesignerSection ds in _DesignSections_pm)
            {
                if (!startFound_pm && ds.Section == csl.StartSection)
                {
                    tm_pm = ds.TranslatePoint;
                    bound.X = csl.StartPointX;
                    bound.Y = csl.StartPointY;
                    startFound_pm = true;
                }

                if (startFound_pm && ds.Section == csl.EndSection)
                {
                    bound.Height = (ds.ClipBody.Top + csl.EndPointY
                        - bound.Y - tm_pm.Y);
                    break;
                }
            }

            return bound;
        }

        /// <summary>
        /// Returns null when the start section is not found, or when the rectangle's bottom lies in
        /// no section from the start onward. endPoint_pm.X is the rectangle's X unchanged.
        /// </summary>
        internal Section GetCrossSectionEndSection(Section startSection, Rectangle resizeRect_pm,
            out PointF endPoint_pm)
        {
            bool startFound_pm = false;
            endPoint_pm = PointF.Empty;
            foreach (DesignerSection ds in _DesignSections_pm)
            {
                if (!startFound_pm)
                {
                    // Sections before the start are skipped, so the end can never be placed above
                    // the start section.
                    if (ds.Section != startSection)
                        continue;

                    // Converts the rectangle to panel coordinates, then finds the section that
                    // contains its bottom edge.
                    resizeRect_pm.Y = resizeRect_pm.Y + ds.TranslatePoint.Y;
                    startFound_pm = true;
                }

                if (startFound_pm)
                {
                    Rectangle termBounds = ds.BoundSection;
                    // For example, a rectangle with Y 30 and height 200 in a start section at
                    // TranslatePoint.Y 50 has its bottom at 280. A section bounded from 250 to 400
                    // with TranslatePoint.Y 270 matches and gives endPoint_pm.Y = 10.
                    if (resizeRect_pm.Bottom >= termBounds.Y
                            && resizeRect_pm.Bottom <= termBounds.Bottom)
                    {
                        endPoint_pm.X = (float)resizeRect_pm.X;
                        float ep = resizeRect_pm.Bottom - ds.TranslatePoint.Y;
                        // Clamped so a bottom edge in the band above the body gives 0.
                        endPoint_pm.Y = ep >=0 ? ep : 0;
                        return ds.Section;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Hit outline for the open box end: three sides 1.5 pixels thick. The top variant is open
        /// downward, the bottom variant upward.
        /// </summary>
        private void UpdateHitTestPath_pm(obtaDexControl c, PointF[] pts, CrossSectionVertex_zm vertex_pm)
        {
            float expand = 1.5f;

            if (vertex_pm == CrossSectionVertex_zm.top)
            {
                // The existing path is reused when there is one. This is how the top piece, the
                // middle strips and the bottom piece of one box build up as separate figures in a
                // single path.
                object obj = _hitTestPaths_pm[c];
                GraphicsPath gp = null;
                if (obj != null && obj is GraphicsPath)
                {
                    gp = obj as GraphicsPath;                    
                }
                else
                {
                    gp = new GraphicsPath();
                    _hitTestPaths_pm[c] = gp;
                }

                // pts runs bottom-left, top-left, top-right, bottom-right. The figure follows the
                // outer edge (left -1.5, top -1.5, right +1.5), then comes back along the inner
                // edge, closing a U-shaped strip 3 pixels thick that is open at the bottom.
                gp.StartFigure();
                gp.AddLine(pts[0].X - expand, pts[0].Y, pts[1].X - expand, pts[1].Y - expand);
                gp.AddLine(pts[1].X - expand, pts[1].Y - expand, pts[2].X + expand, pts[2].Y - expand);
                gp.AddLine(pts[2].X + expand, pts[2].Y - expand, pts[3].X + expand, pts[3].Y);
                gp.AddLine(pts[3].X + expand, pts[3].Y, pts[3].X - expand, pts[3].Y);
                gp.AddLine(pts[3].X - expand, pts[3].Y, pts[2].X - expand, pts[2].Y + expand);
                gp.AddLine(pts[2].X - expand, pts[2].Y + expand, pts[1].X + expand, pts[1].Y + expand);
                gp.AddLine(pts[1].X + expand, pts[1].Y + expand, pts[0].X + expand, pts[0].Y);
                gp.AddLine(pts[0].X + expand, pts[0].Y, pts[0].X - expand, pts[0].Y);
                gp.CloseFigure();
            }
            else if (vertex_pm == CrossSectionVertex_zm.bottom)
            {
                object obj = _hitTestPaths_pm[c];
                GraphicsPath gp = null;
                if (obj != null && obj is GraphicsPath)
                {
                    gp = obj as GraphicsPath;
                }
                else
                {
                    gp = new GraphicsPath();
                    _hitTestPaths_pm[c] = gp;
                }

                gp.StartFigure();
                // Same walk with the vertical offsets flipped. pts starts and ends at the body
                // top, so the strip is open upward.
                gp.AddLine(pts[0].X - expand, pts[0].Y, pts[1].X - expand, pts[1].Y + expand);
                gp.AddLine(pts[1].X - expand, pts[1].Y + expand, pts[2].X + expand, pts[2].Y + expand);
                gp.AddLine(pts[2].X + expand, pts[2].Y + expand, pts[3].X + expand, pts[3].Y);
                gp.AddLine(pts[3].X + expand, pts[3].Y, pts[3].X - expand, pts[3].Y);
                gp.AddLine(pts[3].X - expand, pts[3].Y, pts[2].X - expand, pts[2].Y - expand);
                gp.AddLine(pts[2].X - expand, pts[2].Y - expand, pts[1].X + expand, pts[1].Y - expand);
                gp.AddLine(pts[1].X + expand, pts[1].Y - expand, pts[0].X + expand, pts[0].Y);
                gp.AddLine(pts[0].X + expand, pts[0].Y, pts[0].X - expand, pts[0].Y);
                gp.CloseFigure();
            }
        }

        /// <summary>
        /// The strip is 3 pixels wide across X only. For a vertical segment at x 40 from y 100 to
        /// 200, it covers x 38.5 to 41.5 over that span.
        /// </summary>
        private void UpdateHitTestPath_pm(obtaDexControl c, float x1, float y1, float x2, float y2)
        {
            float expand = 1.5f;

            object obj = _hitTestPaths_pm[c];
            GraphicsPath gp = null;
            if (obj != null && obj is GraphicsPath)
            {
                gp = obj as GraphicsPath;
            }
            else
            {
                gp = new GraphicsPath();
                _hitTestPaths_pm[c] = gp;
            }

            // Each call appends a new figure, so the two sides of a middle section become two
            // separate strips in the same path.
            gp.StartFigure();
            gp.AddLine(x1 - expand, y1, x2 - expand, y2);
            gp.AddLine(x2 - expand, y2, x2 + expand, y2);
            gp.AddLine(x2 + expand, y2, x1 + expand, y1);
            gp.AddLine(x1 + expand, y1, x1 - expand, y1);
            gp.CloseFigure();
        }

        /// <summary>
        /// A box inside one section is drawn as a whole rectangle. Across sections it is drawn as
        /// an open top, vertical sides through the middle sections and an open bottom. Each piece
        /// adds to the same hit path. x is taken from the scrolled body, as the controls are; the
        /// body's clip stays at the side ruler.
        /// </summary>
        private void RenderCrossSectionBox(CrossSectionBox csb, PaintEventArgs e)
        {
            // The reset comes first, so a control whose pieces are all scrolled out of view keeps
            // a null entry and cannot be hit.
            ResetHitTestPaths_pm(csb);

            bool startFound_pm = false;
            Graphics g = e.Graphics;
            // Pieces are drawn for each section after the start one until the end section is
            // reached.
            foreach (DesignerSection ds in _DesignSections_pm)
            {
                if (!startFound_pm)
                {
                    if (ds.Section == csb.StartSection)
                    {
                        Rectangle _clipView = ds.ClipBody;
                        bool leave = false;
                        // When the box starts and ends in the same section, it is drawn as one
                        // clipped rectangle with a ring hit area, and the loop stops.
                        if (ds.Section == csb.EndSection)
                        {
                            RectangleF b = new RectangleF(
                                ds.TranslatePoint.X + csb.StartPointX,
                                _clipView.Top + csb.StartPointY,
                                csb.Width,
                                csb.EndPointY - csb.StartPointY);
                            // Nothing is drawn when the start point lies below the visible body of
                            // the section.
                            if (_clipView.Top + csb.StartPointY <= _clipView.Bottom)
                            {
                                // The clip is set to the body so the rectangle does not paint over
                                // the band or the next section.
                                Region oldClip = g.Clip;
                                g.SetClip(_clipView);
                                obtaDexGraphics_zm.RenderShape_zm(ref g, b, ShapeStyle.Rectangle,
                                    csb.BackColor, csb.LineColor, csb.LineStyle, csb.LineWeight);
                                this.UpdateHitTestPath_pm(csb, b);
                                g.Clip = oldClip;
                            }
                            leave = true;
                        }
                        else
                        {
                            // The sides run down to the body's bottom edge, where they meet the
                            // next section's piece.
                            PointF[] Pa = new PointF[]
                            {
                                new PointF(
                                    ds.TranslatePoint.X + csb.StartPointX, 
                                    _clipView.Bottom),
                                new PointF(
                                    ds.TranslatePoint.X + csb.StartPointX, 
                                    _clipView.Top + csb.StartPointY),
                                new PointF(
                                    ds.TranslatePoint.X + csb.StartPointX + csb.Width, 
                                    _clipView.Top + csb.StartPointY),
                                new PointF(
                                    ds.TranslatePoint.X + csb.StartPointX + csb.Width, 
                                    _clipView.Bottom)
                            };
                            if (_clipView.Top + csb.StartPointY <= (float)_clipView.Bottom && Pa != null)
                            {
                                obtaDexGraphics_zm.RenderLines_zm(ref g, Pa, csb.LineColor, csb.LineStyle, csb.LineWeight);
                                this.UpdateHitTestPath_pm(csb, Pa, CrossSectionVertex_zm.top);
                            }
                        }
                        if (leave)
                            break;
                        // startFound_pm is set even when the top piece was not drawn, so the
                        // middle and end pieces still appear when the start is scrolled out.
                        startFound_pm = true;
                    }
                }
                else
                {
                    // The end section uses EndPointX for horizontal position. Middle sections use
                    // it too.
                    if (ds.Section == csb.EndSection)
                    {
                        // The end piece drops from the body top to EndPointY and is closed by the
                        // bottom edge. Its horizontal position comes from EndPointX.
                        Rectangle clipView = ds.ClipBody;
                        Region oldClip = g.Clip;
                        g.SetClip(clipView);
                        // The point order is left-top, left-bottom, right-bottom, right-top. This
                        // matches the bottom variant of the hit-path builder.
                        PointF[] P = new PointF[]
                        {
                            new PointF(
                                ds.TranslatePoint.X + csb.EndPointX, 
                                (float)clipView.Top),
                            new PointF(
                                ds.TranslatePoint.X + csb.EndPointX,
                                clipView.Top + csb.EndPointY),
                            new PointF(
                                ds.TranslatePoint.X + csb.EndPointX + csb.Width,
                                clipView.Top + csb.EndPointY),
                            new PointF(
                                ds.TranslatePoint.X + csb.EndPointX + csb.Width,
                                (float)clipView.Top)
                        };
                        obtaDexGraphics_zm.RenderLines_zm(ref g, P, csb.LineColor, csb.LineStyle, csb.LineWeight);
                        g.Clip = oldClip;
                        this.UpdateHitTestPath_pm(csb, P, CrossSectionVertex_zm.bottom);
                        break;
                    }
                    else
                    {
                        // A middle section gets only the two vertical sides, each spanning the
                        // full body height.
                        Rectangle clipRect = ds.ClipBody;
                        float A1P1x = ds.TranslatePoint.X + csb.EndPointX;
                        float A1P1y = clipRect.Top;
                        float A1P2x = ds.TranslatePoint.X + csb.EndPointX;
                        float A1P2y = clipRect.Bottom;
                        obtaDexGraphics_zm.RenderLine_zm(ref g, A1P1x, A1P1y, A1P2x, A1P2y,
                            csb.LineColor, csb.LineStyle, csb.LineWeight);

                        this.UpdateHitTestPath_pm(csb, A1P1x, A1P1y, A1P2x, A1P2y);

                        A1P1x = ds.TranslatePoint.X + csb.EndPointX + csb.Width;
                        A1P1y = clipRect.Top;
                        A1P2x = ds.TranslatePoint.X + csb.EndPointX + csb.Width;
                        A1P2y = clipRect.Bottom;
                        obtaDexGraphics_zm.RenderLine_zm(ref g, A1P1x, A1P1y, A1P2x, A1P2y,
                            csb.LineColor, csb.LineStyle, csb.LineWeight);

                        this.UpdateHitTestPath_pm(csb, A1P1x, A1P1y, A1P2x, A1P2y);
                    }
                }
            }
        }

        private void RenderCrossSectionLine(CrossSectionLine csl, PaintEventArgs e)
        {
            ResetHitTestPaths_pm(csl);
            Graphics g = e.Graphics;
            bool startFound_pm = false;
            foreach (DesignerSection ds in _DesignSections_pm)
            {
                if (!startFound_pm)
                {
                    if (ds.Section == csl.StartSection)
                    {
                        bool endsHere = ds.Section == csl.EndSection;
                        Rectangle clipRect = ds.ClipBody;
                        // The start piece is skipped when the start point lies below the visible
                        // body. The walk still continues through the later sections.
                        if (clipRect.Top + csl.StartPointY <= clipRect.Bottom)
                        {
                            float A1P1x = ds.TranslatePoint.X + csl.StartPointX;
                            float A1P1y = clipRect.Top + csl.StartPointY;
                            float A1P2x = ds.TranslatePoint.X + csl.StartPointX;
                            float A1P2y = clipRect.Bottom;
                            // When the line starts and ends in one section, the segment stops at
                            // EndPointY instead of the body bottom.
                            if (ds.Section == csl.EndSection)
                            {
                                A1P2y = clipRect.Top + csl.EndPointY;
                                endsHere = true;
                            }
                            obtaDexGraphics_zm.RenderLine_zm(ref g, A1P1x, A1P1y, A1P2x, A1P2y,
                                csl.LineColor, csl.LineStyle, csl.LineWeight);

                            this.UpdateHitTestPath_pm(csl, A1P1x, A1P1y, A1P2x, A1P2y);
                        }
                        // The loop stops at the start section when the line ends there, whether or
                        // not its piece was drawn.
                        if (endsHere) break;
                        startFound_pm = true;
                    }
                }
                else
                {
                    if (ds.Section == csl.EndSection)
                    {
                        Rectangle clipRect = ds.ClipBody;
                        Region oldClip = g.Clip;
                        g.SetClip(clipRect);

                        // Pieces after the start section use EndPointX, while the start piece uses
                        // StartPointX. If the two differ, the line shifts sideways at the first
                        // section boundary.
                        float A1P1x = ds.TranslatePoint.X + csl.EndPointX;
                        float A1P1y = clipRect.Top;
                        float A1P2x = ds.TranslatePoint.X + csl.EndPointX;
                        // The line is clamped to the end section's body height.
                        float A1P2y = clipRect.Top + (csl.EndPointY > clipRect.Height 
                            ? clipRect.Height : csl.EndPointY);
                        obtaDexGraphics_zm.RenderLine_zm(ref g, A1P1x, A1P1y, A1P2x, A1P2y,
                            csl.LineColor, csl.LineStyle, csl.LineWeight);

                        this.UpdateHitTestPath_pm(csl, A1P1x, A1P1y, A1P2x, A1P2y);
                        g.Clip = oldClip;
                        break;
                    }
                    else
                    {
                        // A middle section gets a full-height vertical segment at EndPointX.
                        Rectangle clipRect = ds.ClipBody;
                        float A1P1x = ds.TranslatePoint.X + csl.EndPointX;
                        float A1P1y = clipRect.Top;
                        float A1P2x = ds.TranslatePoint.X + csl.EndPointX;
                        float A1P2y = clipRect.Bottom;
                        obtaDexGraphics_zm.RenderLine_zm(ref g, A1P1x, A1P1y, A1P2x, A1P2y,
                            csl.LineColor, csl.LineStyle, csl.LineWeight);
                        this.UpdateHitTestPath_pm(csl, A1P1x, A1P1y, A1P2x, A1P2y);
                    }
                }
            }
        }
    }
}
