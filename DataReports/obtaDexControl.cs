using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// Base of every report control. Positions are 1/96-inch design pixels until ConvertToInch_zm
    /// turns them into inches before generation. Each setter fills the one reusable
    /// PropertyChangedEvent and raises OnPropertyChanged, so the engine can tell which property
    /// group of its per-row copies a script changed.
    /// </summary>
    [ToolboxItem(false)]
    public class obtaDexControl : Component
    {
        protected ControlType _Type_zm;
        protected string _Name_zm;
        protected Border _Border_zm = new Border();
        protected bool isInch;
        protected PropertyChangedArgs PropertyChangedEvent = new PropertyChangedArgs();

        private float _left_pm;
        private float _top_pm;
        private float _width_pm;
        private float _height_pm;
        private bool _visible_pm = true;
        private int _index_pm;
        private string _dataField_pm;

        internal List<Bookmark> bookmarks;

        public obtaDexControl()
        {
        }

        public obtaDexControl(string name)
            : this()
        {
            _Name_zm = name;
        }

        public event PropertyChanged OnPropertyChanged;

        protected void RaiseOnPropertyChanged_zm(object sender)
        {
            if (OnPropertyChanged != null)
                OnPropertyChanged(sender, PropertyChangedEvent);
        }

        /// <summary>
        /// Fills the reusable event args and raises them: the common tail of every setter.
        /// </summary>
        protected void RaiseChange_zm(Properties_zm property, PropertyChangeType type, object oldValue, object newValue)
        {
            PropertyChangedEvent.SetValue(property, type, oldValue, newValue);
            RaiseOnPropertyChanged_zm(this);
        }

        /// <summary>
        /// Sets a property's field and, when the value differs, raises the change.
        /// </summary>
        protected void Set_zm<T>(ref T field, T value, Properties_zm property, PropertyChangeType type)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            T old = field;
            field = value;
            RaiseChange_zm(property, type, old, value);
        }

        [Browsable(false)]
        public string Name
        {
            get { return (Site != null && !string.IsNullOrEmpty(Site.Name)) ? Site.Name : _Name_zm; }
            set
            {
                _Name_zm = value;
                if (Site != null)
                    Site.Name = value;
            }
        }

        [Browsable(false)]
        public ControlType Type
        {
            get { return _Type_zm; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public virtual float Left
        {
            get { return _left_pm; }
            set { Set_zm(ref _left_pm, value, Properties_zm.Left_zm, PropertyChangeType.Bound); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public virtual float Top
        {
            get { return _top_pm; }
            set { Set_zm(ref _top_pm, value, Properties_zm.Top_zm, PropertyChangeType.Bound); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public virtual float Width
        {
            get { return _width_pm; }
            set { Set_zm(ref _width_pm, value, Properties_zm.Width_zm, PropertyChangeType.Bound); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Layout")]
        public virtual float Height
        {
            get { return _height_pm; }
            set { Set_zm(ref _height_pm, value, Properties_zm.Height_zm, PropertyChangeType.Bound); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PointF Location
        {
            get { return new PointF(Left, Top); }
            set
            {
                PointF old = Location;
                if (old == value) return;
                SetLocation_zm(value);
                RaiseChange_zm(Properties_zm.Location_zm, PropertyChangeType.Bound, old, value);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SizeF Size
        {
            get { return new SizeF(Width, Height); }
            set
            {
                SizeF old = Size;
                if (old == value) return;
                SetSize_zm(value);
                RaiseChange_zm(Properties_zm.Size_zm, PropertyChangeType.Bound, old, value);
            }
        }

        /// <summary>
        /// Moves the control without an event of its own (Location raises one for the pair).
        /// </summary>
        protected virtual void SetLocation_zm(PointF p)
        {
            _left_pm = p.X;
            _top_pm = p.Y;
        }

        protected virtual void SetSize_zm(SizeF s)
        {
            _width_pm = s.Width;
            _height_pm = s.Height;
        }

        [Browsable(false)]
        public RectangleF Bounds
        {
            get { return new RectangleF(Left, Top, Width, Height); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Behavior"), DefaultValue(true)]
        public bool Visible
        {
            get { return _visible_pm; }
            set { _visible_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Content_zm), Category("Appearance")]
        public Border Border
        {
            get { return _Border_zm; }
            set { _Border_zm = value ?? new Border(); }
        }

        /// <summary>
        /// Z-order: the position in the section's collection, set by obtaDexControlCollection.SetIndex.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Browsable(false)]
        public int Index
        {
            get { return _index_pm; }
            set { _index_pm = value; }
        }

        /// <summary>
        /// The section that holds the control (cross-section controls have none).
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Section Parent { get; set; }

        /// <summary>
        /// Name of the data field the control shows; null or empty binds nothing.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Data"), DefaultValue(null)]
        public string DataField
        {
            get { return _dataField_pm; }
            set { _dataField_pm = value; }
        }

        /// <summary>
        /// Turns design pixels into inches, once; no change events (the engine subscribes later).
        /// </summary>
        public virtual void ConvertToInch_zm()
        {
            if (isInch) return;
            isInch = true;
            _left_pm /= 96f;
            _top_pm /= 96f;
            _width_pm /= 96f;
            _height_pm /= 96f;
        }

        /// <summary>
        /// Design-time painter, called by the section in body pixels. Subclasses draw themselves
        /// and their border; the base draws nothing.
        /// </summary>
        public virtual void OnPaint_zm(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Design view of a framed box: back colour, a light dotted outline when the control has no
        /// border of its own, then the border.
        /// </summary>
        protected void PaintFrame_zm(Graphics g, Color back)
        {
            RectangleF r = Bounds;
            if (back != Color.Transparent && back != Color.Empty)
                using (Brush b = new SolidBrush(back))
                    g.FillRectangle(b, r);
            if (_Border_zm.ToString() == "(none)")
                using (Pen p = new Pen(Color.LightGray) { DashStyle = DashStyle.Dot })
                    g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
            _Border_zm.Render(g, r);
        }
    
        /// <summary>
        /// Design view of text in r: aligned, wrapped or not, right-to-left when asked.
        /// </summary>
        protected static void PaintText_zm(Graphics g, string text, RectangleF r, Font font, Color fore, ContentAlignment align, bool wrap, bool rtl)
        {
            if (string.IsNullOrEmpty(text) || font == null) return;
            using (StringFormat sf = new StringFormat())
            using (Brush b = new SolidBrush(fore))
            {
                int a = (int)align;
                sf.Alignment = (a & 0x444) != 0 ? StringAlignment.Far : (a & 0x222) != 0 ? StringAlignment.Center : StringAlignment.Near;
                sf.LineAlignment = a >= 0x100 ? StringAlignment.Far : a >= 0x10 ? StringAlignment.Center : StringAlignment.Near;
                if (!wrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
                if (rtl) sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                g.DrawString(text, font, b, r, sf);
            }
        }
    }
}
