using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;

namespace DataReports
{
    [ToolboxItem(false)]
    [ToolboxItemFilter("DataReports", ToolboxItemFilterType.Prevent)]
    public class obtaDexButton : Control
    {
        private bool _IsPressed_pm = false;
        private Color _ColorSelected_pm;
        private Color _ColorClick_pm;
        private Color _borderColorSelected_pm;
        private Color _borderColorClick_pm;
        private UIColorTable _colorTable;

        private MouseState_pm _MouseState_pm;
        private FlatStyle _FlatStyle_pm;
        private Image _Image_pm;
        private Point _ImgPoint_pm;
        private PointF _TextPoint_pm;
        private string _txtToolTip_pm;
        private ToolTip _ToolTip_pm;
        private bool _HasImage_pm = false;
        private bool _HasText_pm = false;


        private bool resize_pm;

        public obtaDexButton(string name, string strToolTip, Size sz)
            : base()
        {
            this.Name = name;
            this.Size = sz;
            Initialize_pm();
            ToolTipText = strToolTip;
        }

        public obtaDexButton(string name, string strToolTip, Color backColor)
            : base()
        {
            this.Name = name;
            this.Size = new Size(24, 24);
            Initialize_pm();
            this.BackColor = backColor;
            ToolTipText = strToolTip;
        }

        /// <summary>
        /// The constructors set Size and Name before this call. BackColor is set to Transparent
        /// here; the second constructor sets its backColor after this call.
        /// </summary>
        private void Initialize_pm()
        {
            // DoubleBuffer together with AllPaintingInWmPaint and UserPaint gives flicker-free
            // drawing done entirely in OnPaint. SupportsTransparentBackColor is required before
            // BackColor can be set to Transparent.
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            _ToolTip_pm = new ToolTip();
            // 250 ms is the base delay for the tooltip.
            _ToolTip_pm.AutomaticDelay = 250;
            _ColorSelected_pm = Color.FromArgb(181, 190, 214);
            _ColorClick_pm = Color.FromArgb(130, 145, 185);
            _MouseState_pm = MouseState_pm.None_pm;
            _FlatStyle_pm = FlatStyle.Popup;
            _ImgPoint_pm = new Point();
            _TextPoint_pm = new PointF();
            _HasImage_pm = false;
            _IsPressed_pm = false;
            this.BackColor = Color.Transparent;
        }

        public bool IsPressed_zm
        {
            get { return _IsPressed_pm; }
            set { _IsPressed_pm = value; }
        }

        /// <summary>
        /// There is no getter. The default is Popup, and values other than Standard, Flat, Popup
        /// and System draw only the text.
        /// </summary>
        public FlatStyle ControlStyle
        {
            set { _FlatStyle_pm = value; }
        }

        public UIColorTable ColorTable
        {
            get { return _colorTable; }
            set { _colorTable = value; }
        }

        public Color ColorSelected
        {
            get { return _ColorSelected_pm; }
            set { _ColorSelected_pm = value; }
        }

        public Color ColorClick
        {
            get { return _ColorClick_pm; }
            set { _ColorClick_pm = value; }
        }

        public Image Image
        {
            // There is no getter. OnPaint reads _HasImage_pm to decide whether to draw, so both
            // fields must be set together.
            set
            {
                _Image_pm = value;
                if (_Image_pm != null)
                {
                    _HasImage_pm = true;
                }
                else
                {
                    _HasImage_pm = false;
                }
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;

                // _HasText_pm is derived here only. Both checks compare against the same empty
                // string, and a null value compares unequal to it.
                if (!((Text == string.Empty) | (Text == "")))
                {
                    _HasText_pm = true;
                }
                else
                {
                    _HasText_pm = false;
                }
            }
        }

        public string ToolTipText
        {
            get { return _txtToolTip_pm; }
            set
            {
                _txtToolTip_pm = value;
                // An empty tip does not call SetToolTip, so the tip that was set before stays
                // shown.
                if (_txtToolTip_pm != string.Empty && _txtToolTip_pm != "")
                {
                    _ToolTip_pm.SetToolTip(this, _txtToolTip_pm);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _MouseState_pm = MouseState_pm.Down_pm;
            Invalidate();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// This does not invalidate, so the pressed look stays until the next mouse move or leave
        /// repaints the button.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            _MouseState_pm = MouseState_pm.Up_pm;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// A move during a press keeps Down, so the pressed look holds while the mouse is dragged
        /// inside the button.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_MouseState_pm != MouseState_pm.Down_pm)
            {
                _MouseState_pm = MouseState_pm.Over_pm;
            }
            Invalidate();
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _MouseState_pm = MouseState_pm.None_pm;
            Invalidate();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Layout is computed once, on the first paint, because Width, Height, Text and Image are
        /// only reliable by then. Nothing resets resize_pm, so later changes to Text, Image or Size
        /// keep the first positions.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!resize_pm)
            {
                resize_pm = true;
                SetImageTextLocation_pm();
            }

            Graphics g = e.Graphics;

            if (_FlatStyle_pm == FlatStyle.Standard)
            {
                if (_MouseState_pm == MouseState_pm.Over_pm)
                {
                    // A theme colour is used only when the table is set and its first gradient
                    // colour is not Empty. Otherwise the plain ColorSelected fill is used. The
                    // second gradient colour is not checked.
                    if (_colorTable != null && _colorTable.m_ItemHotBackground != Color.Empty)
                    {
                        using (Brush b = Helper.CreateLinearGradientBrush(ClientRectangle, _colorTable.m_ItemHotBackground, _colorTable.m_ItemHotBackground2, 90))
                        {
                            e.Graphics.FillRectangle(b, ClientRectangle);
                        }
                    }
                    else
                    {
                        using (Brush b = new SolidBrush(_ColorSelected_pm))
                        {
                            g.FillRectangle(b, ClientRectangle);
                        }
                    }

                    // The border colour falls back the same way, and each state has its own system
                    // colour default.
                    ControlPaint.DrawBorder(g, ClientRectangle, _colorTable != null
                        && _colorTable.m_ItemHotBorder != Color.Empty ?
                        _colorTable.m_ItemHotBorder :
                        SystemColors.Highlight, ButtonBorderStyle.Solid);
                }
                else if (_MouseState_pm == MouseState_pm.Down_pm)
                {
                    if (_colorTable != null && _colorTable.m_ItemPressedBackground != Color.Empty)
                    {
                        using (Brush b = Helper.CreateLinearGradientBrush(ClientRectangle, _colorTable.m_ItemPressedBackground, _colorTable.m_ItemPressedBackground2, 90))
                        {
                            e.Graphics.FillRectangle(b, ClientRectangle);
                        }
                    }
                    else
                    {
                        using (Brush b = new SolidBrush(_ColorClick_pm))
                        {
                            g.FillRectangle(b, ClientRectangle);
                        }
                    }

                    ControlPaint.DrawBorder(g, ClientRectangle, _colorTable != null
                    && _colorTable.m_ItemPressedBorder != Color.Empty ?
                    _colorTable.m_ItemPressedBorder :
                    SystemColors.ControlDarkDark, ButtonBorderStyle.Solid);
                }
                else
                {
                    ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
                }

                if (_HasImage_pm)
                {
                    g.DrawImage(_Image_pm, _ImgPoint_pm);
                }
            }
            else if (_FlatStyle_pm == FlatStyle.Flat)
            {
                if (_MouseState_pm == MouseState_pm.Over_pm)
                {
                    if (_colorTable != null && _colorTable.m_ItemHotBackground != Color.Empty)
                    {
                        using (Brush b = Helper.CreateLinearGradientBrush(ClientRectangle, _colorTable.m_ItemHotBackground, _colorTable.m_ItemHotBackground2, 90))
                        {
                            e.Graphics.FillRectangle(b, ClientRectangle);
                        }
                    }
                    else
                    {
                        using (Brush b = new SolidBrush(_ColorSelected_pm))
                        {
                            g.FillRectangle(b, ClientRectangle);
                        }
                    }

                    // On hover the shadow is offset one pixel down-right and the image one pixel
                    // up-left. This gives a 2 px lift compared with the normal position.
                    if (_HasImage_pm)
                    {
                        DrawShadow_pm(g, _Image_pm, _ImgPoint_pm.X + 1, _ImgPoint_pm.Y + 1);
                        g.DrawImage(_Image_pm, _ImgPoint_pm.X - 1, _ImgPoint_pm.Y - 1);
                    }

                    ControlPaint.DrawBorder(g, ClientRectangle, _colorTable != null
                        && _colorTable.m_ItemHotBorder != Color.Empty ?
                        _colorTable.m_ItemHotBorder :
                        SystemColors.Highlight, ButtonBorderStyle.Solid);
                }
                else if (_MouseState_pm == MouseState_pm.Down_pm)
                {
                    if (_colorTable != null && _colorTable.m_ItemPressedBackground != Color.Empty)
                    {
                        using (Brush b = Helper.CreateLinearGradientBrush(ClientRectangle, _colorTable.m_ItemPressedBackground, _colorTable.m_ItemPressedBackground2, 90))
                        {
                            e.Graphics.FillRectangle(b, ClientRectangle);
                        }
                    }
                    else
                    {
                        using (Brush b = new SolidBrush(_ColorClick_pm))
                        {
                            g.FillRectangle(b, ClientRectangle);
                        }
                    }

                    if (_HasImage_pm)
                    {
                        g.DrawImage(_Image_pm, _ImgPoint_pm);
                    }

                    ControlPaint.DrawBorder(g, ClientRectangle, _colorTable != null
                        && _colorTable.m_ItemPressedBorder != Color.Empty ?
                        _colorTable.m_ItemPressedBorder :
                        SystemColors.ControlDark, ButtonBorderStyle.Solid);
                }
                else
                {
                    // In Flat style, IsPressed_zm gives a checked look only when the mouse is
                    // neither over the button nor down on it. Hover and press take priority.
                    if (_IsPressed_pm == true)
                    {
                        if (_colorTable != null && _colorTable.m_ItemCheckedBackground != Color.Empty)
                        {
                            using (Brush b = Helper.CreateLinearGradientBrush(ClientRectangle, _colorTable.m_ItemCheckedBackground, _colorTable.m_ItemCheckedBackground2, 90))
                            {
                                e.Graphics.FillRectangle(b, ClientRectangle);
                            }
                        }
                        else
                        {
                            using (Brush b = new SolidBrush(_ColorSelected_pm))
                            {
                                g.FillRectangle(b, ClientRectangle);
                            }
                        }

                        ControlPaint.DrawBorder(g, ClientRectangle, _colorTable != null
                        && _colorTable.m_ItemCheckedBorder != Color.Empty ?
                        _colorTable.m_ItemCheckedBorder :
                        SystemColors.Highlight, ButtonBorderStyle.Solid);
                    }

                    if (_HasImage_pm)
                    {
                        g.DrawImage(_Image_pm, _ImgPoint_pm);
                    }
                }
            }
            else if (_FlatStyle_pm == FlatStyle.Popup)
            {
                if (_MouseState_pm == MouseState_pm.Over_pm)
                {
                    // Popup uses a raised bevel on hover, with the top and left light and the
                    // bottom and right dark. Pressing reverses it to a sunken bevel.
                    ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid);
                }
                else if (_MouseState_pm == MouseState_pm.Down_pm)
                {
                    ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid);
                }

                if (_HasImage_pm)
                {
                    g.DrawImage(_Image_pm, _ImgPoint_pm);
                }
            }
            else if (_FlatStyle_pm == FlatStyle.System)
            {
                // In System style, IsPressed_zm shows the sunken border regardless of the mouse
                // state.
                if (!_IsPressed_pm)
                {
                    if (_MouseState_pm == MouseState_pm.Over_pm)
                    {
                        ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid);
                    }
                    else if (_MouseState_pm == MouseState_pm.Down_pm)
                    {
                        ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid);
                    }
                }
                else
                {
                    ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid);
                }

                if (_HasImage_pm)
                {
                    g.DrawImage(_Image_pm, _ImgPoint_pm);
                }
            }

            // Text is drawn last, over the background and image, in every style.
            if (_HasText_pm)
            {
                g.DrawString(Text, Font, SystemBrushes.ControlText, _TextPoint_pm.X, _TextPoint_pm.Y);
            }
        }

        /// <summary>
        /// Draws the image as a shadow. Red, green and blue are scaled to 0, which makes every
        /// pixel black, and alpha is scaled to 0.3, so the image's own transparency shapes the
        /// shadow. The float position is truncated to whole pixels.
        /// </summary>
        private static void DrawShadow_pm(Graphics g_pm, Image Img_pm, float x_pm, float y_pm)
        {
            ColorMatrix cm_pm;

            ImageAttributes ia_pm = new ImageAttributes();
            cm_pm = new ColorMatrix();

            cm_pm.Matrix00 = 0.0f;  // red scaling factor
            cm_pm.Matrix11 = 0.0f;  // green scaling factor
            cm_pm.Matrix22 = 0.0f;  // blue scaling factor
            cm_pm.Matrix33 = 0.3f;  // alpha scaling factor

            ia_pm.SetColorMatrix(cm_pm);

            // The destination rectangle has the image's own pixel size, so the shadow is not
            // scaled.
            g_pm.DrawImage(Img_pm, new Rectangle((int)x_pm, (int)y_pm, Img_pm.Width, Img_pm.Height), 0, 0, Img_pm.Width, Img_pm.Height, GraphicsUnit.Pixel, ia_pm);
        }

        /// <summary>
        /// Computes the image and text positions in client pixels. With both image and text, the
        /// image sits at (5,5) and the text starts 2 px past its right edge: a 16 px image puts the
        /// text at X = 5 + 16 + 2 = 23, Y = 8.
        /// </summary>
        private void SetImageTextLocation_pm()
        {
            if (_HasText_pm && _HasImage_pm)
            {
                _ImgPoint_pm.X = 5;
                _ImgPoint_pm.Y = 5;
                _TextPoint_pm.X = _ImgPoint_pm.X + _Image_pm.Width + 2;
                _TextPoint_pm.Y = 8;
            }
            else if (!_HasText_pm && _HasImage_pm)
            {
                // An image that fits is centred, and one that does not is pinned to 0 so that its
                // top-left stays visible. With a 24 px button and a 16 px image, X = (24 - 16) / 2
                // = 4.
                if (_Image_pm.Width <= Width)
                {
                    _ImgPoint_pm.X = (Width - _Image_pm.Width) / 2;
                }
                else
                {
                    _ImgPoint_pm.X = 0;
                }
                if (_Image_pm.Height <= Height)
                {
                    _ImgPoint_pm.Y = (Height - _Image_pm.Height) / 2;
                }
                else
                {
                    _ImgPoint_pm.Y = 0;
                }
            }
            else if (_HasText_pm)
            {
                using (StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone())
                {
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;

                    using (Graphics g = Helper.CreateGraphics())
                    {
                        // The text is measured with the typographic format and wrapped at Width,
                        // so its height grows for text that needs more than one line at this
                        // width.
                        var stringSize = g.MeasureString(Text, Font, Width, sf);

                        // The text is centred, then moved 3 px to the left. With Width 24 and text
                        // 10 px wide, X = (24 - 10) / 2 - 3 = 4. Text wider than Width - 6 gives a
                        // negative X and is clipped on the left.
                        _TextPoint_pm.X = ((Width - stringSize.Width) / 2) - 3;
                        _TextPoint_pm.Y = (Height - stringSize.Height) / 2;
                    }
                }
            }
        }

        /// <summary>
        /// Up is set on release but is drawn the same as None, until a move changes it to Over.
        /// </summary>
        private enum MouseState_pm
        {
            None_pm,
            Over_pm,
            Down_pm,
            Up_pm
        }
    }
}
