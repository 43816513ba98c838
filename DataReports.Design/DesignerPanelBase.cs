using System.Drawing;
using System.Windows.Forms;

namespace DataReports.Design
{
    /// <summary>
    /// Scrolling canvas of the designer. It has no child controls: the panel paints everything
    /// itself and lays its sections out from ScrollPosition, the origin of the design area in
    /// client coordinates, which is (22, 22) at rest (below the top ruler, right of the side
    /// ruler) minus the scroll offsets.
    /// </summary>
    internal class DesignerPanelBase : DoubleBufferPanel
    {
        internal event ScrollEventHandler HScrolled;
        internal event ScrollEventHandler VScrolled;
        private Point _ScrolledTo_pm;

        internal DesignerPanelBase()
        {
            SetStyle(ControlStyles.Selectable, true);
            this.TabStop = true;
            this.AutoScroll = true;
            this.Scroll += new ScrollEventHandler(OnScroll_pm);
        }

        internal Point ScrollPosition
        {
            get { return new Point(22 + AutoScrollPosition.X, 22 + AutoScrollPosition.Y); }
        }

        internal Size ScrollMinSize
        {
            get { return AutoScrollMinSize; }
            set { AutoScrollMinSize = value; }
        }

        /// <summary>
        /// Re-applies the scroll offset, which clamps it to the current range, without raising
        /// HScrolled. The same for SetScrollY.
        /// </summary>
        internal void SetScrollX()
        {
            AutoScrollPosition = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y);
        }

        internal void SetScrollY()
        {
            AutoScrollPosition = new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y);
        }

        /// <summary>
        /// The bar is told by the coordinate of AutoScrollPosition that moved: Mono reports
        /// HorizontalScroll for the vertical bar too.
        /// </summary>
        private void OnScroll_pm(object sender_pm, ScrollEventArgs e)
        {
            Point from_pm = _ScrolledTo_pm;
            _ScrolledTo_pm = AutoScrollPosition;
            if (from_pm.X != _ScrolledTo_pm.X && HScrolled != null)
                HScrolled(this, e);
            if (from_pm.Y != _ScrolledTo_pm.Y && VScrolled != null)
                VScrolled(this, e);
        }

        /// <summary>
        /// A paint shows the bands laid out for the current position, also after the panel set
        /// it (a new layout, a clamp): the next Scroll is compared with that.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            _ScrolledTo_pm = AutoScrollPosition;
            base.OnPaint(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (VScrolled != null)
                VScrolled(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, -AutoScrollPosition.Y,
                    ScrollOrientation.VerticalScroll));
        }

        /// <summary>
        /// Arrows and Tab, with any modifier, reach WndProc as WM_KEYDOWN: they move, resize and
        /// cycle the selection there.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Tab:
                    return true;
            }
            return base.IsInputKey(keyData);
        }
    }
}
