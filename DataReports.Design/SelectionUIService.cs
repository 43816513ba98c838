/*
 * Keeps the designer's selection as a local list of controls plus one primary control and one
 * section, and copies every change of that list into ISelectionService through UpdateSelService.
 * The panel calls in for mouse gestures in a fixed order: for a move it sets DesignSection,
 * ControlSelected and DestPoint, then calls ComponentMouseDown, ComponentMouseMove and
 * ComponentMouseUp; for a resize it calls SizerButtonMouseDown, SizerButtonMouseMove and
 * SizerButtonMouseUp. While a gesture runs, only preview state changes, and DrawMouseResizeRect
 * paints it as an outline. The controls change only when the gesture ends, or on a keyboard or
 * menu command, through SetProp_pm. Copy and paste share a static list, so every panel in the
 * process sees the same copied controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DataReports.Design
{
    /// <summary>
    /// The designer's selection: controls of one section plus cross-section controls, mirrored into
    /// the host's ISelectionService. Draws the selection frames and grab handles, and moves,
    /// resizes, copies, deletes and layers the selected controls. Every change goes through a
    /// property descriptor inside a host transaction, so the panel refreshes when the transaction
    /// closes and the change can be undone. Rectangles here are in panel coordinates unless named
    /// otherwise; moves and resizes by mouse go in steps of the 6-pixel grid.
    /// </summary>
    internal class SelectionUIService
    {
        /// <summary>
        /// Used both as the format name and as the data of the clipboard object; PasteSelection
        /// reads the static list and never reads the clipboard.
        /// </summary>
        internal const string ClipboardFormat = "OBTADEX_CONTROLCOMPONENTS";
        /// <summary>
        /// Mouse moves round to multiples of this. Mouse resizes and keyboard steps with snap use
        /// it too.
        /// </summary>
        private const int Grid_pm = 6;
        /// <summary>
        /// A handle is drawn as a square of this size centred on its point; hit tests add one pixel
        /// on each side, so the target is 8 by 8.
        /// </summary>
        private const int HandleSize_pm = 6;

        /// <summary>
        /// Copied controls: their type and the values of their writable properties. The
        /// clipboard holds only the format marker; the values stay in this process.
        /// </summary>
        private static List<KeyValuePair<Type, Dictionary<string, object>>> _Clip_pm;

        private DesignerPanel _panel_pm;
        private ReportRootDesigner_zm _rd_pm;
        /// <summary>
        /// Local mirror of the controls in the service's selection. Sections and the report are
        /// passed to the service but are not kept here.
        /// </summary>
        private List<obtaDexControl> _Selected_pm = new List<obtaDexControl>();
        /// <summary>
        /// The primary control: its handles are drawn white, they are the only ones hit-tested, and
        /// keyboard snapping and resizing measure from it.
        /// </summary>
        private obtaDexControl _ControlSelected_pm;
        private DesignerSection _DesignSection_pm;
        /// <summary>
        /// Set when the report is part of the selection; while set, no band is highlighted.
        /// </summary>
        private bool _ReportSelected_pm;
        private Point _DestPoint_pm;

        private bool _IsMoving_pm;
        /// <summary>
        /// Snapped offset in pixels of the move in progress, measured from the press; Point.Empty
        /// means no move yet.
        /// </summary>
        private Point _MoveDelta_pm;

        private bool _IsResizing_pm;
        /// <summary>
        /// Handle kind grabbed for the resize in progress, or -1 for none.
        /// </summary>
        private int _SizerKind_pm = -1;
        /// <summary>
        /// Handle kind under the mouse when no resize runs; SetSizerButtonCursor reads it.
        /// </summary>
        private int _HoverKind_pm = -1;
        private Point _MouseStart_pm;
        /// <summary>
        /// Start and current rectangle of a box resize, in panel coordinates.
        /// </summary>
        private RectangleF _ResizeStart_pm;
        private RectangleF _ResizeNow_pm;
        /// <summary>
        /// Start and current end points of a line resize; both are null for any other control.
        /// </summary>
        private PointF[] _LineStart_pm;
        private PointF[] _LineNow_pm;

        internal SelectionUIService(DesignerPanel panel_pm, ReportRootDesigner_zm rd_pm)
        {
            _panel_pm = panel_pm;
            _rd_pm = rd_pm;
        }

        /// <summary>
        /// Setting this does not update the selection service; ComponentMouseDown or
        /// UpdateSelService does that.
        /// </summary>
        internal obtaDexControl ControlSelected
        {
            get { return _ControlSelected_pm; }
            set { _ControlSelected_pm = value; }
        }

        /// <summary>
        /// Setting this does not re-highlight the bands; OnSelectSection does.
        /// </summary>
        internal DesignerSection DesignSection
        {
            get { return _DesignSection_pm; }
            set { _DesignSection_pm = value; }
        }

        internal Section SectionSelected
        {
            get { return _DesignSection_pm == null ? null : _DesignSection_pm.Section; }
        }

        internal int ControlCount
        {
            get { return _Selected_pm.Count; }
        }

        /// <summary>
        /// The mouse-down point in section coordinates, rounded up to the grid: moves are measured
        /// from it.
        /// </summary>
        internal Point DestPoint
        {
            // ComponentMouseMove subtracts this from the snapped mouse position, so it must be set
            // before a move starts.
            set { _DestPoint_pm = value; }
        }

        #region selection

        /// <summary>
        /// The local list is rebuilt from comps_pm alone, whatever how_pm says.
        /// </summary>
        internal void UpdateSelService(object[] comps_pm, SelectionTypes how_pm)
        {
            ISelectionService ss = (ISelectionService)_rd_pm.Host.GetService(typeof(ISelectionService));
            // Without a selection service, only the local state changes.
            if (ss != null)
                ss.SetSelectedComponents(comps_pm, how_pm);

            _Selected_pm.Clear();
            _ReportSelected_pm = false;
            foreach (object item in comps_pm)
            {
                if (item is obtaDexControl)
                    _Selected_pm.Add((obtaDexControl)item);
                else if (item is obtaDexReport)
                    _ReportSelected_pm = true;
            }
            // The primary control is kept if it is still selected; otherwise the first selected
            // control takes its place.
            if (_Selected_pm.Count == 0)
                _ControlSelected_pm = null;
            else if (!_Selected_pm.Contains(_ControlSelected_pm))
                _ControlSelected_pm = _Selected_pm[0];
            OnSelectSection();
        }

        private void SyncSelService_pm()
        {
            // With no controls selected, the section itself becomes the service's selection; with
            // neither, nothing is sent and the service keeps what it had.
            if (_Selected_pm.Count > 0)
                UpdateSelService(_Selected_pm.ToArray(), SelectionTypes.Replace);
            else if (_DesignSection_pm != null)
                UpdateSelService(new object[] { _DesignSection_pm.Section }, SelectionTypes.Replace);
        }

        /// <summary>
        /// notify_pm false clears only this service's state, for example before the components
        /// are disposed by a new load.
        /// </summary>
        internal void DeSelectAllSelected(bool notify_pm)
        {
            _Selected_pm.Clear();
            _ControlSelected_pm = null;
            _DesignSection_pm = null;
            // A move or resize in progress is dropped too, so a later mouse-up commits nothing.
            _IsMoving_pm = _IsResizing_pm = false;
            if (notify_pm)
                UpdateSelService(new object[0], SelectionTypes.Replace);
        }

        /// <summary>
        /// After the section was rebuilt: drops selected controls that are no longer in the
        /// report, and falls back to the section when none is left.
        /// </summary>
        internal void ResetAll()
        {
            // The count is compared after the purge, so the service is told only when a control
            // was actually dropped.
            int count = _Selected_pm.Count;
            _Selected_pm.RemoveAll(c => !IsAlive_pm(c));
            if (_ControlSelected_pm != null && !IsAlive_pm(_ControlSelected_pm))
                _ControlSelected_pm = null;
            if (_Selected_pm.Count != count)
                SyncSelService_pm();
            _panel_pm.Invalidate();
        }

        private bool IsAlive_pm(obtaDexControl c)
        {
            // Cross-section controls belong to the report, not to a section, so they are looked up
            // in the report's own list.
            if (c is CrossSectionControl)
            {
                foreach (obtaDexControl item in _panel_pm.Report.CrossSectionControls)
                    if (item == c)
                        return true;
                return false;
            }
            Section s = c.Parent as Section;
            // A section control counts as alive only while its section lists it and the report
            // still lists that section.
            return s != null && s.Controls.IndexOf(c) >= 0 && _panel_pm.Report.Sections.IndexOf(s) >= 0;
        }

        /// <summary>
        /// The band of the selected section is highlighted.
        /// </summary>
        internal void OnSelectSection()
        {
            // SectionDesigners is null until the panel has laid out sections.
            if (_panel_pm.SectionDesigners == null)
                return;
            foreach (DesignerSection ds in _panel_pm.SectionDesigners)
                ds.BandBackColor = (ds == _DesignSection_pm && !_ReportSelected_pm)
                    ? SystemColors.ControlDark : SystemColors.Control;
            _panel_pm.Invalidate();
        }

        internal void Invalidate(bool update_pm)
        {
            _panel_pm.Invalidate();
            // Update paints at once instead of waiting for the next paint message.
            if (update_pm)
                _panel_pm.Update();
        }

        internal void DoSelectBySelRect(Rectangle panelRect_pm)
        {
            List<object> sel = new List<object>();
            // Candidates are the controls of the selected section plus all cross-section controls;
            // controls of other sections are never picked.
            if (_DesignSection_pm != null)
            {
                foreach (obtaDexControl c in _DesignSection_pm.Section.Controls)
                    if (Intersects_pm(panelRect_pm, c))
                        sel.Add(c);
            }
            foreach (obtaDexControl c in _panel_pm.Report.CrossSectionControls)
                if (Intersects_pm(panelRect_pm, c))
                    sel.Add(c);
            // A rectangle that hits nothing leaves the selection as it was. Otherwise the first
            // hit becomes the primary control.
            if (sel.Count > 0)
            {
                _ControlSelected_pm = (obtaDexControl)sel[0];
                UpdateSelService(sel.ToArray(), SelectionTypes.Replace);
            }
        }

        private bool Intersects_pm(Rectangle r, obtaDexControl c)
        {
            RectangleF cr = PanelRect_pm(c);
            // Growing the box by a pixel on each side lets a drag that only reaches the control's
            // edge still select it.
            cr.Inflate(1, 1);
            return r.IntersectsWith(Rectangle.Round(cr));
        }

        #endregion

        #region geometry

        private float MarginShift_pm
        {
            // Non-zero only with ShowMargin: Margins.Left times 96 is added to the x of every
            // section control. For example, a Left of 0.5 gives 48.
            get { return _panel_pm.Report.ShowMargin ? _panel_pm.Report.Margins.Left * 96f : 0f; }
        }

        private DesignerSection DesignerOf_pm(obtaDexControl c)
        {
            Section s = c.Parent as Section;
            // Null when the control's parent is not a Section.
            return s == null ? null : _panel_pm.SectionDesigners[s];
        }

        /// <summary>
        /// A line's rectangle is the box of its two end points.
        /// </summary>
        private RectangleF PanelRect_pm(obtaDexControl c)
        {
            PointF tm;
            RectangleF r;
            if (c is CrossSectionBox)
            {
                // A cross-section box's bound is relative to its start point; adding tm moves it
                // into panel coordinates.
                r = _panel_pm.GetCrossSectionBoxBound((CrossSectionBox)c, out tm);
                r.Offset(tm);
                return r;
            }
            if (c is CrossSectionLine)
            {
                r = _panel_pm.GetCrossSectionLineBound((CrossSectionLine)c, out tm);
                // The extra -1 on x is undone by the +1 in SetCrossSection_pm, so a vertical line
                // keeps its x when it is written back.
                r.Offset(tm.X - 1, tm.Y);
                return r;
            }
            DesignerSection ds = DesignerOf_pm(c);
            // Without a designer the control is not laid out, and its rectangle is empty.
            if (ds == null)
                return RectangleF.Empty;
            if (c is obtaDexLine)
            {
                PointF[] p = LinePoints_pm((obtaDexLine)c);
                return RectangleF.FromLTRB(Math.Min(p[0].X, p[1].X), Math.Min(p[0].Y, p[1].Y),
                    Math.Max(p[0].X, p[1].X), Math.Max(p[0].Y, p[1].Y));
            }
            // Section coordinates become panel coordinates: Left 10, Top 5 with TranslatePoint
            // (22, 100) and a margin shift of 48 give (80, 105).
            r = new RectangleF(c.Left, c.Top, c.Width, c.Height);
            r.Offset(ds.TranslatePoint.X + MarginShift_pm, ds.TranslatePoint.Y);
            return r;
        }

        /// <summary>
        /// The end points of a line in panel coordinates.
        /// </summary>
        private PointF[] LinePoints_pm(obtaDexLine l)
        {
            DesignerSection ds = DesignerOf_pm(l);
            // Without a designer the offsets are 0, so the section coordinates come back
            // unchanged.
            float x = ds == null ? 0 : ds.TranslatePoint.X + MarginShift_pm;
            float y = ds == null ? 0 : ds.TranslatePoint.Y;
            return new PointF[] { new PointF(l.X1 + x, l.Y1 + y), new PointF(l.X2 + x, l.Y2 + y) };
        }

        /// <summary>
        /// Handle kinds: 0 top-left, 1 top, 2 top-right, 3 right, 4 bottom-right, 5 bottom,
        /// 6 bottom-left, 7 left; 8 and 9 are a line's first and second end point. A cross-section
        /// line has only its top and bottom.
        /// </summary>
        private void GetHandles_pm(obtaDexControl c, out PointF[] pts, out int[] kinds)
        {
            // pts and kinds are parallel arrays: kinds[i] names the handle drawn at pts[i].
            if (c is obtaDexLine)
            {
                pts = LinePoints_pm((obtaDexLine)c);
                kinds = new int[] { 8, 9 };
                return;
            }
            RectangleF r = PanelRect_pm(c);
            float mx = r.Left + r.Width / 2, my = r.Top + r.Height / 2;
            if (c is CrossSectionLine)
            {
                pts = new PointF[] { new PointF(mx, r.Top), new PointF(mx, r.Bottom) };
                kinds = new int[] { 1, 5 };
                return;
            }
            pts = new PointF[] { new PointF(r.Left, r.Top), new PointF(mx, r.Top), new PointF(r.Right, r.Top),
                new PointF(r.Right, my), new PointF(r.Right, r.Bottom), new PointF(mx, r.Bottom),
                new PointF(r.Left, r.Bottom), new PointF(r.Left, my) };
            kinds = new int[] { 0, 1, 2, 3, 4, 5, 6, 7 };
        }

        private static RectangleF HandleRect_pm(PointF p)
        {
            // The square is centred on p: a point at (100, 50) gives (97, 47, 6, 6).
            return new RectangleF(p.X - HandleSize_pm / 2f, p.Y - HandleSize_pm / 2f, HandleSize_pm, HandleSize_pm);
        }

        private int HitHandle_pm(Point pt)
        {
            obtaDexControl c = _ControlSelected_pm;
            // Only the primary control's handles can start a resize, and only while it is still in
            // the selection.
            if (c == null || !_Selected_pm.Contains(c))
                return -1;
            PointF[] pts;
            int[] kinds;
            GetHandles_pm(c, out pts, out kinds);
            // When handles overlap on a small control, the first in array order wins; for example,
            // top-left wins over top.
            for (int i = 0; i < pts.Length; i++)
            {
                RectangleF r = HandleRect_pm(pts[i]);
                r.Inflate(1, 1);
                if (r.Contains(pt))
                    return kinds[i];
            }
            return -1;
        }

        private static int Snap_pm(int d)
        {
            // Rounds to the nearest multiple of 6, with halves going to even: 8 gives 6, 10 gives
            // 12, 3 gives 0, 9 gives 12.
            return (int)Math.Round(d / (double)Grid_pm) * Grid_pm;
        }

        /// <summary>
        /// Grows or shrinks r at the edges the handle kind names; a rectangle turned inside out is
        /// normalised.
        /// </summary>
        private static RectangleF ResizeRect_pm(RectangleF r, int kind, float dx, float dy)
        {
            // Kinds 8 and 9 match none of the tests below, so a line's handles leave r unchanged.
            float l = r.Left, t = r.Top, rt = r.Right, b = r.Bottom;
            if (kind == 0 || kind == 6 || kind == 7) l += dx;
            if (kind == 2 || kind == 3 || kind == 4) rt += dx;
            if (kind == 0 || kind == 1 || kind == 2) t += dy;
            if (kind == 4 || kind == 5 || kind == 6) b += dy;
            // Example: r (10, 10, 30, 20) with kind 4, dx 12 and dy -30 moves the bottom to 0,
            // which is above the top, so the result is (10, 0, 42, 10).
            return RectangleF.FromLTRB(Math.Min(l, rt), Math.Min(t, b), Math.Max(l, rt), Math.Max(t, b));
        }

        #endregion

        #region drawing

        internal void DrawSelectionFrame(Graphics g)
        {
            using (Pen frame = new Pen(Color.DimGray, 1))
            {
                frame.DashStyle = DashStyle.Dot;
                foreach (obtaDexControl c in _Selected_pm)
                {
                    // Lines get handles only; every other control also gets a dotted frame.
                    if (!(c is obtaDexLine) && !(c is CrossSectionLine))
                    {
                        RectangleF r = PanelRect_pm(c);
                        // The frame starts one pixel left of and above the control and ends on its
                        // right and bottom edges, so it surrounds the control.
                        g.DrawRectangle(frame, r.X - 1, r.Y - 1, r.Width + 1, r.Height + 1);
                    }
                    PointF[] pts;
                    int[] kinds;
                    GetHandles_pm(c, out pts, out kinds);
                    // White marks the primary control; the other selected controls get grey
                    // handles.
                    Brush fill = c == _ControlSelected_pm ? Brushes.White : Brushes.DimGray;
                    foreach (PointF p in pts)
                    {
                        RectangleF h = HandleRect_pm(p);
                        g.FillRectangle(fill, h);
                        g.DrawRectangle(Pens.Black, h.X, h.Y, h.Width, h.Height);
                    }
                }
            }
        }

        /// <summary>
        /// The outline of the move or resize in progress.
        /// </summary>
        internal void DrawMouseResizeRect(Graphics g)
        {
            using (Pen p = new Pen(Color.Black, 1))
            {
                p.DashStyle = DashStyle.Dash;
                // A resize in progress takes precedence over a move; a move shows nothing until
                // its delta leaves zero.
                if (_IsResizing_pm)
                {
                    if (_LineNow_pm != null)
                        g.DrawLine(p, _LineNow_pm[0], _LineNow_pm[1]);
                    else
                        g.DrawRectangle(p, _ResizeNow_pm.X, _ResizeNow_pm.Y, _ResizeNow_pm.Width, _ResizeNow_pm.Height);
                }
                else if (_IsMoving_pm && _MoveDelta_pm != Point.Empty)
                {
                    // The outline uses the delta as tracked; the clamp to the section and report
                    // width happens only in MoveBy_pm at mouse-up.
                    foreach (obtaDexControl c in _Selected_pm)
                    {
                        if (c is obtaDexLine)
                        {
                            PointF[] lp = LinePoints_pm((obtaDexLine)c);
                            g.DrawLine(p, lp[0].X + _MoveDelta_pm.X, lp[0].Y + _MoveDelta_pm.Y,
                                lp[1].X + _MoveDelta_pm.X, lp[1].Y + _MoveDelta_pm.Y);
                        }
                        else
                        {
                            RectangleF r = PanelRect_pm(c);
                            g.DrawRectangle(p, r.X + _MoveDelta_pm.X, r.Y + _MoveDelta_pm.Y, r.Width, r.Height);
                        }
                    }
                }
            }
        }

        #endregion

        #region mouse

        /// <summary>
        /// ControlSelected was hit. Shift or Ctrl toggles it in the selection; otherwise it becomes
        /// the selection unless it is already part of it, and a left button starts a move. e is
        /// null when Tab selects the control.
        /// </summary>
        internal void ComponentMouseDown(MouseEventArgs e)
        {
            obtaDexControl c = _ControlSelected_pm;
            if (c == null)
                return;
            bool toggle = e != null && (Control.ModifierKeys & (Keys.Shift | Keys.Control)) != 0;
            // Controls of other sections leave the selection, so it stays within the current
            // section plus cross-section controls. DesignSection must already be the hit control's
            // section.
            if (_DesignSection_pm != null)
                _Selected_pm.RemoveAll(x => !(x is CrossSectionControl) && x.Parent != _DesignSection_pm.Section);

            if (toggle)
            {
                if (_Selected_pm.Contains(c))
                    _Selected_pm.Remove(c);
                else
                    _Selected_pm.Add(c);
            }
            else if (e == null || !_Selected_pm.Contains(c))
            {
                _Selected_pm.Clear();
                _Selected_pm.Add(c);
            }
            // When a toggle removed the primary control, the first one left takes over, or null
            // when the list is now empty.
            if (!_Selected_pm.Contains(c))
                _ControlSelected_pm = _Selected_pm.Count > 0 ? _Selected_pm[0] : null;
            // With an empty list, the section becomes the service's selection instead.
            SyncSelService_pm();

            // Only a plain left press starts a move; a toggle or another button only changes the
            // selection.
            _IsMoving_pm = !toggle && e != null && e.Button == MouseButtons.Left;
            _MoveDelta_pm = Point.Empty;
            _panel_pm.Invalidate();
        }

        internal void ComponentMouseMove(MouseEventArgs e)
        {
            if (!_IsMoving_pm || _DesignSection_pm == null)
                return;
            Point tp = _DesignSection_pm.TranslatePoint;
            // The mouse is put into section coordinates, rounded up to the grid and measured from
            // DestPoint. With TranslatePoint (22, 100), DestPoint (30, 12) and the mouse at (65,
            // 120): 43/6 rounds up to 8, giving 48 - 30 = 18; 20/6 rounds up to 4, giving 24 - 12
            // = 12.
            Point delta = new Point(
                (int)(Math.Ceiling((e.X - tp.X) / (double)Grid_pm) * Grid_pm) - _DestPoint_pm.X,
                (int)(Math.Ceiling((e.Y - tp.Y) / (double)Grid_pm) * Grid_pm) - _DestPoint_pm.Y);
            // Repaints only when the snapped delta changes, not on every mouse move.
            if (delta != _MoveDelta_pm)
            {
                _MoveDelta_pm = delta;
                _panel_pm.Invalidate();
            }
        }

        internal void ComponentMouseUp()
        {
            bool moved = _IsMoving_pm && _MoveDelta_pm != Point.Empty;
            Point delta = _MoveDelta_pm;
            // Move state is cleared before the commit, so nothing drawn during or after it still
            // shows the outline.
            _IsMoving_pm = false;
            _MoveDelta_pm = Point.Empty;
            if (moved)
                MoveBy_pm(delta.X, delta.Y);
            _panel_pm.Invalidate();
        }

        /// <summary>
        /// True when the press is on a grab handle of the selected control: a resize starts.
        /// </summary>
        internal bool SizerButtonMouseDown(object sender_pm, MouseEventArgs e)
        {
            int kind = HitHandle_pm(e.Location);
            if (kind < 0)
                return false;
            _SizerKind_pm = kind;
            _IsResizing_pm = true;
            _MouseStart_pm = e.Location;
            // Start and current rectangle both begin at the control's panel rectangle; moves are
            // measured against the start.
            _ResizeStart_pm = _ResizeNow_pm = PanelRect_pm(_ControlSelected_pm);
            // A line is resized by its end points, not by its rectangle.
            _LineStart_pm = _LineNow_pm = _ControlSelected_pm is obtaDexLine
                ? LinePoints_pm((obtaDexLine)_ControlSelected_pm) : null;
            return true;
        }

        /// <summary>
        /// During a resize: follows the mouse. Otherwise: true when the mouse is over a grab
        /// handle, whose cursor SetSizerButtonCursor then shows.
        /// </summary>
        internal bool SizerButtonMouseMove(object sender_pm, MouseEventArgs e)
        {
            if (_IsResizing_pm)
            {
                // Offsets are snapped relative to the press point, so the edge moves in steps of 6
                // from where it was and does not land on absolute grid lines.
                int dx = Snap_pm(e.X - _MouseStart_pm.X), dy = Snap_pm(e.Y - _MouseStart_pm.Y);
                if (_LineStart_pm != null)
                {
                    // Cloning the start points keeps them intact; only the grabbed end is then
                    // replaced.
                    _LineNow_pm = (PointF[])_LineStart_pm.Clone();
                    int i = _SizerKind_pm == 8 ? 0 : 1;
                    _LineNow_pm[i] = new PointF(_LineStart_pm[i].X + dx, _LineStart_pm[i].Y + dy);
                }
                else
                    _ResizeNow_pm = ResizeRect_pm(_ResizeStart_pm, _SizerKind_pm,
                        _ControlSelected_pm is CrossSectionLine ? 0 : dx, dy);
                _panel_pm.Invalidate();
                return true;
            }
            // The hover kind is stored for SetSizerButtonCursor; -1 means no handle is under the
            // mouse.
            _HoverKind_pm = HitHandle_pm(e.Location);
            return _HoverKind_pm >= 0;
        }

        internal void SetSizerButtonCursor()
        {
            // A kind of -1 matches no case and leaves the cursor as it is.
            switch (_IsResizing_pm ? _SizerKind_pm : _HoverKind_pm)
            {
                case 0: case 4: _panel_pm.Cursor = Cursors.SizeNWSE; break;
                case 2: case 6: _panel_pm.Cursor = Cursors.SizeNESW; break;
                case 1: case 5: _panel_pm.Cursor = Cursors.SizeNS; break;
                case 3: case 7: _panel_pm.Cursor = Cursors.SizeWE; break;
                case 8: case 9: _panel_pm.Cursor = Cursors.Cross; break;
            }
        }

        internal void SizerButtonMouseUp()
        {
            if (!_IsResizing_pm)
                return;
            _IsResizing_pm = false;
            obtaDexControl c = _ControlSelected_pm;
            if (c != null)
            {
                if (_LineStart_pm != null)
                {
                    // Nothing moved means no transaction, so there is no undo step for an empty
                    // resize.
                    if (_LineNow_pm[0] != _LineStart_pm[0] || _LineNow_pm[1] != _LineStart_pm[1])
                        ApplyLine_pm((obtaDexLine)c, _LineNow_pm);
                }
                else if (_ResizeNow_pm != _ResizeStart_pm)
                    ApplyRect_pm(c, _ResizeNow_pm);
            }
            _LineStart_pm = _LineNow_pm = null;
            _panel_pm.Invalidate();
        }

        #endregion

        #region changes

        private IDesignerHost Host_pm
        {
            get { return _rd_pm.Host; }
        }

        private static void SetProp_pm(object component_pm, string name_pm, object value_pm)
        {
            // An unknown property name is ignored. Setting through the descriptor lets the host
            // record the change for the transaction.
            PropertyDescriptor pd = TypeDescriptor.GetProperties(component_pm)[name_pm];
            if (pd == null)
                return;
            // Values computed here are floats; converting them through IConvertible lets them fit
            // a property of another numeric type.
            if (value_pm != null && !pd.PropertyType.IsInstanceOfType(value_pm) && value_pm is IConvertible)
                value_pm = Convert.ChangeType(value_pm, pd.PropertyType);
            pd.SetValue(component_pm, value_pm);
        }

        /// <summary>
        /// Commits a new rectangle (panel coordinates) for one control.
        /// </summary>
        private void ApplyRect_pm(obtaDexControl c, RectangleF r)
        {
            using (DesignerTransaction t = Host_pm.CreateTransaction("Resize " + Name_pm(c)))
            {
                if (c is CrossSectionControl)
                    SetCrossSection_pm((CrossSectionControl)c, r);
                else
                {
                    DesignerSection ds = DesignerOf_pm(c);
                    // Back to section coordinates, clamped so the control starts at or after the
                    // section's origin; the size is kept at least 1.
                    SetProp_pm(c, "Left", Math.Max(0f, r.X - ds.TranslatePoint.X - MarginShift_pm));
                    SetProp_pm(c, "Top", Math.Max(0f, r.Y - ds.TranslatePoint.Y));
                    SetProp_pm(c, "Width", Math.Max(1f, r.Width));
                    SetProp_pm(c, "Height", Math.Max(1f, r.Height));
                }
                t.Commit();
            }
            _panel_pm.Invalidate();
        }

        private void ApplyLine_pm(obtaDexLine l, PointF[] p)
        {
            // Inverse of LinePoints_pm: the section's offset and the margin shift are subtracted
            // from both end points.
            DesignerSection ds = DesignerOf_pm(l);
            float x = ds.TranslatePoint.X + MarginShift_pm, y = ds.TranslatePoint.Y;
            using (DesignerTransaction t = Host_pm.CreateTransaction("Resize " + Name_pm(l)))
            {
                SetLine_pm(l, p[0].X - x, p[0].Y - y, p[1].X - x, p[1].Y - y);
                t.Commit();
            }
        }

        /// <summary>
        /// The four coordinates are set one by one, each through its own descriptor.
        /// </summary>
        private static void SetLine_pm(obtaDexLine l, float x1, float y1, float x2, float y2)
        {
            SetProp_pm(l, "X1", x1);
            SetProp_pm(l, "Y1", y1);
            SetProp_pm(l, "X2", x2);
            SetProp_pm(l, "Y2", y2);
        }

        /// <summary>
        /// Places a cross-section control on a rectangle in panel coordinates: its start stays in
        /// its start section, its end goes to the section that holds the rectangle's bottom.
        /// </summary>
        private void SetCrossSection_pm(CrossSectionControl c, RectangleF r)
        {
            DesignerSection start = _panel_pm.SectionDesigners[c.StartSection];
            // A start section without a designer leaves the control unchanged.
            if (start == null)
                return;
            Point tm = start.TranslatePoint;
            float x = Math.Max(0f, r.X - tm.X + (c is CrossSectionLine ? 1 : 0));
            // The start is clamped between the start section's top and its height.
            float y = Math.Min(Math.Max(0f, r.Y - tm.Y), c.StartSection.Height);
            // The bottom is never above the start, so the end section lookup gets a rectangle of
            // height 0 or more.
            float bottom = Math.Max(r.Bottom - tm.Y, y);
            PointF ep;
            // The panel finds the section that holds the rectangle's bottom and returns in ep the
            // end point inside it.
            Section end = _panel_pm.GetCrossSectionEndSection(c.StartSection,
                Rectangle.Round(RectangleF.FromLTRB(x, y, x + r.Width, bottom)), out ep);
            if (end == null)
            {
                // Below the last section: the end is that section's bottom.
                DesignerSection last = _panel_pm.SectionDesigners[_panel_pm.SectionDesigners.Count - 1];
                end = last.Section;
                ep = new PointF(x, end.Height);
            }
            // Start and end share x, so the control runs straight down. Example: TranslatePoint
            // (22, 100) with r (30, 90, 50, 200) gives x 8, y 0 (since -10 is clamped), and a
            // bottom of 190 for the lookup.
            SetProp_pm(c, "StartPointX", x);
            SetProp_pm(c, "StartPointY", y);
            SetProp_pm(c, "EndSection", end);
            SetProp_pm(c, "EndPointX", x);
            SetProp_pm(c, "EndPointY", ep.Y);
            // Only a box has a width of its own; a line's width follows from its points.
            if (c is CrossSectionBox)
                SetProp_pm(c, "Width", Math.Max(1f, r.Width));
        }

        private static string Name_pm(obtaDexControl c)
        {
            // The site name labels the undo step; an unsited control falls back to its type name.
            return c.Site != null ? c.Site.Name : c.GetType().Name;
        }

        /// <summary>
        /// Moves every selected control by dx, dy, held inside its section and the report width.
        /// </summary>
        private void MoveBy_pm(int dx, int dy)
        {
            if (_Selected_pm.Count == 0)
                return;
            float width = _panel_pm.Report.ReportWidth;
            // The range of shifts that keeps every section control within x 0 to ReportWidth and y
            // 0 to its section's height. The tightest control sets each bound.
            float minX = float.MinValue, maxX = float.MaxValue, minY = float.MinValue, maxY = float.MaxValue;
            foreach (obtaDexControl c in _Selected_pm)
            {
                // Cross-section controls do not limit the range; when only they are selected, the
                // bounds stay open and dx and dy pass through.
                if (c is CrossSectionControl)
                    continue;
                RectangleF r = PanelRect_pm(c);
                DesignerSection ds = DesignerOf_pm(c);
                if (ds == null)
                    continue;
                r.Offset(-ds.TranslatePoint.X - MarginShift_pm, -ds.TranslatePoint.Y);
                minX = Math.Max(minX, -r.Left);
                maxX = Math.Min(maxX, width - r.Right);
                minY = Math.Max(minY, -r.Top);
                maxY = Math.Min(maxY, ds.Section.Height - r.Bottom);
            }
            // Example: a control at Left 6 sets minX to -6, so a requested dx of -12 becomes -6.
            float fdx = Math.Max(Math.Min(dx, maxX), minX), fdy = Math.Max(Math.Min(dy, maxY), minY);
            // A move clamped to nothing opens no transaction.
            if (fdx == 0 && fdy == 0)
                return;

            using (DesignerTransaction t = Host_pm.CreateTransaction("Move " + Name_pm(_Selected_pm[0])))
            {
                foreach (obtaDexControl c in _Selected_pm.ToArray())
                {
                    if (c is CrossSectionControl)
                    {
                        RectangleF r = PanelRect_pm(c);
                        // Cross-section controls move by the unclamped delta; SetCrossSection_pm
                        // keeps their start inside the start section.
                        r.Offset(dx, dy);
                        SetCrossSection_pm((CrossSectionControl)c, r);
                    }
                    else if (c is obtaDexLine)
                    {
                        obtaDexLine l = (obtaDexLine)c;
                        SetLine_pm(l, l.X1 + fdx, l.Y1 + fdy, l.X2 + fdx, l.Y2 + fdy);
                    }
                    else
                    {
                        // Only the coordinates that change are set, so an axis without movement
                        // records no property change.
                        if (fdx != 0)
                            SetProp_pm(c, "Left", c.Left + fdx);
                        if (fdy != 0)
                            SetProp_pm(c, "Top", c.Top + fdy);
                    }
                }
                t.Commit();
            }
            _panel_pm.Invalidate();
        }

        /// <summary>
        /// With snap the primary control's edge goes to the next grid line in the key's direction,
        /// and the others follow by the same amount.
        /// </summary>
        internal void ChangeLocation(int dx, int dy, bool snapToGrid, out bool invalidate)
        {
            invalidate = false;
            if (_ControlSelected_pm == null || _Selected_pm.Count == 0)
                return;
            if (snapToGrid)
            {
                // With snap, dx and dy only give the direction. The step comes from the primary
                // control's edge, measured from the section's origin in panel coordinates.
                RectangleF r = PanelRect_pm(_ControlSelected_pm);
                Point tp = _DesignSection_pm != null ? _DesignSection_pm.TranslatePoint : Point.Empty;
                dx = SnapStep_pm(r.Left - tp.X, dx);
                dy = SnapStep_pm(r.Top - tp.Y, dy);
            }
            MoveBy_pm(dx, dy);
            // Reported true even when MoveBy_pm clamped the move to nothing.
            invalidate = true;
        }

        internal void ResizeSelControl(int dw, int dh, bool snapToGrid, out bool invalidate)
        {
            invalidate = false;
            if (_ControlSelected_pm == null || _Selected_pm.Count == 0)
                return;
            if (snapToGrid)
            {
                RectangleF r = PanelRect_pm(_ControlSelected_pm);
                Point tp = _DesignSection_pm != null ? _DesignSection_pm.TranslatePoint : Point.Empty;
                // The right and bottom edges snap for a resize; every selected control then grows
                // by the same dw and dh.
                dw = SnapStep_pm(r.Right - tp.X, dw);
                dh = SnapStep_pm(r.Bottom - tp.Y, dh);
            }
            using (DesignerTransaction t = Host_pm.CreateTransaction("Resize " + Name_pm(_ControlSelected_pm)))
            {
                foreach (obtaDexControl c in _Selected_pm.ToArray())
                {
                    if (c is obtaDexLine)
                    {
                        obtaDexLine l = (obtaDexLine)c;
                        // A line is resized by moving its second end point only.
                        SetLine_pm(l, l.X1, l.Y1, l.X2 + dw, l.Y2 + dh);
                    }
                    else if (c is CrossSectionControl)
                    {
                        RectangleF r = PanelRect_pm(c);
                        SetCrossSection_pm((CrossSectionControl)c,
                            new RectangleF(r.X, r.Y, Math.Max(1, r.Width + dw), Math.Max(0, r.Height + dh)));
                    }
                    else
                    {
                        if (dw != 0)
                            SetProp_pm(c, "Width", Math.Max(1f, c.Width + dw));
                        if (dh != 0)
                            SetProp_pm(c, "Height", Math.Max(1f, c.Height + dh));
                    }
                }
                t.Commit();
            }
            _panel_pm.Invalidate();
            invalidate = true;
        }

        /// <summary>
        /// The step from pos to the next grid line in the direction of d (d is 0 or ±6).
        /// </summary>
        private static int SnapStep_pm(float pos, int d)
        {
            if (d == 0)
                return 0;
            // Example: pos 20 with d +6 aims at 24 and returns 4; with d -6 it aims at 18 and
            // returns -2; pos 18 with d +6 returns 6.
            double target = d > 0 ? Math.Floor(pos / Grid_pm) * Grid_pm + Grid_pm
                                  : Math.Ceiling(pos / Grid_pm) * Grid_pm - Grid_pm;
            return (int)Math.Round(target - pos);
        }

        internal void SetBorder(Border border_pm)
        {
            using (DesignerTransaction t = Host_pm.CreateTransaction("Format Border"))
            {
                bool first = true;
                foreach (obtaDexControl c in _Selected_pm.ToArray())
                {
                    if (c is CrossSectionControl)
                        continue;
                    // The first control gets the given object and each other control its own copy,
                    // so no two controls share one Border; cross-section controls are skipped.
                    SetProp_pm(c, "Border", first ? border_pm : frmFormatBorder.CopyBorder(border_pm));
                    first = false;
                }
                t.Commit();
            }
        }

        internal void BringToFront()
        {
            ZOrder_pm(true);
        }

        internal void SendToBack()
        {
            ZOrder_pm(false);
        }

        /// <summary>
        /// Renumbers Index in the section: the selected controls after (front) or before (back)
        /// the others. The panel re-sorts the section when the transaction closes.
        /// </summary>
        private void ZOrder_pm(bool front_pm)
        {
            if (_DesignSection_pm == null)
                return;
            List<obtaDexControl> sel = new List<obtaDexControl>(), others = new List<obtaDexControl>();
            // Each group keeps its order from the section's Controls list.
            foreach (obtaDexControl c in _DesignSection_pm.Section.Controls)
                (_Selected_pm.Contains(c) ? sel : others).Add(c);
            if (sel.Count == 0)
                return;
            List<obtaDexControl> order = front_pm ? others : sel;
            order.AddRange(front_pm ? sel : others);
            using (DesignerTransaction t = Host_pm.CreateTransaction(front_pm ? "Bring to Front" : "Send to Back"))
            {
                // Example: controls A, B, C and D with B selected. Front gives A, C, D, B, so only
                // C→1, D→2 and B→3 are set. Back gives B, A, C, D.
                for (int i = 0; i < order.Count; i++)
                    if (order[i].Index != i)
                        SetProp_pm(order[i], "Index", i);
                t.Commit();
            }
        }

        internal void DeleteSelection()
        {
            if (_Selected_pm.Count == 0)
                return;
            // The selection is copied and cleared before anything is destroyed, so no local state
            // refers to a destroyed component.
            obtaDexControl[] del = _Selected_pm.ToArray();
            _Selected_pm.Clear();
            _ControlSelected_pm = null;
            using (DesignerTransaction t = Host_pm.CreateTransaction("Delete " + Name_pm(del[0])))
            {
                foreach (obtaDexControl c in del)
                {
                    // A chart's own Chart component is destroyed with it, in the same transaction.
                    if (c is obtaDexChart && ((obtaDexChart)c).Chart != null)
                        Host_pm.DestroyComponent(((obtaDexChart)c).Chart);
                    Host_pm.DestroyComponent(c);
                }
                t.Commit();
            }
            // With the list empty, the section becomes the service's selection.
            SyncSelService_pm();
            _panel_pm.Invalidate();
        }

        internal void CopySelection()
        {
            List<KeyValuePair<Type, Dictionary<string, object>>> list = new List<KeyValuePair<Type, Dictionary<string, object>>>();
            foreach (obtaDexControl c in _Selected_pm)
            {
                // Cross-section controls and charts are never copied.
                if (c is CrossSectionControl || c is obtaDexChart)
                    continue;
                Dictionary<string, object> values = new Dictionary<string, object>();
                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(c))
                {
                    // Identity and placement properties are left out, so a pasted control gets its
                    // own name, section and Index.
                    if (pd.IsReadOnly || pd.Name == "Name" || pd.Name == "Parent" || pd.Name == "Index" || pd.Name == "Site")
                        continue;
                    // A property whose getter throws is skipped. Other values are kept as the
                    // getter returned them; only a Border is copied on paste.
                    try { values[pd.Name] = pd.GetValue(c); }
                    catch { }
                }
                list.Add(new KeyValuePair<Type, Dictionary<string, object>>(c.GetType(), values));
            }
            // When nothing could be copied, the previous clip stays.
            if (list.Count == 0)
                return;
            _Clip_pm = list;
            // The clipboard gets only the marker; a clipboard failure is ignored and the clip
            // still holds the copy.
            try { Clipboard.SetDataObject(new DataObject(ClipboardFormat, ClipboardFormat), false); }
            catch { }
        }

        internal void CutSelection()
        {
            // Charts and cross-section controls in the selection are deleted even though
            // CopySelection does not keep them.
            CopySelection();
            DeleteSelection();
        }

        /// <summary>
        /// Creates the copied controls through the host in the selected section and selects them.
        /// </summary>
        internal void PasteSelection()
        {
            // Pasting needs a selected section; the controls land at their copied positions inside
            // it.
            if (_Clip_pm == null || _DesignSection_pm == null)
                return;
            Section s = _DesignSection_pm.Section;
            List<object> added = new List<object>();
            using (DesignerTransaction t = Host_pm.CreateTransaction("Paste"))
            {
                foreach (KeyValuePair<Type, Dictionary<string, object>> item in _Clip_pm)
                {
                    obtaDexControl c = (obtaDexControl)Host_pm.CreateComponent(item.Key);
                    PropertyDescriptorCollection props = TypeDescriptor.GetProperties(c);
                    foreach (KeyValuePair<string, object> v in item.Value)
                    {
                        // Each pasted control gets its own copy of a Border, so it does not share
                        // the instance with the source or with other pastes.
                        object value = v.Value is Border ? frmFormatBorder.CopyBorder((Border)v.Value) : v.Value;
                        // A value the new control does not accept is skipped and the paste goes
                        // on.
                        try { props[v.Key].SetValue(c, value); }
                        catch { }
                    }
                    c.Parent = s;
                    // Each new control goes to the end of the section, on top of the existing
                    // ones.
                    c.Index = s.Controls.Count;
                    s.Controls.Add(c);
                    added.Add(c);
                }
                // Setting IsDirty to its own value through the descriptor records a change on the
                // section inside the paste transaction.
                SetProp_pm(s, "IsDirty", s.IsDirty);
                t.Commit();
            }
            // The clip is only stored when it is not empty, so at least one control was added
            // here.
            _ControlSelected_pm = (obtaDexControl)added[0];
            UpdateSelService(added.ToArray(), SelectionTypes.Replace);
        }

        #endregion
    }
}
