/*
 * Holds the settings of a watermark made of text, an image or both, and draws them into a
 * rectangle. Every property setter stamps the object with a new id from one counter shared by all
 * instances, so a caller can tell that a cached drawing is stale. Render saves the graphics state,
 * clips to the bounds, draws the image and then the text, and restores the state. The image is
 * sized from its resolution and placed by its alignment name. The text is rotated about the centre
 * of the bounds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DataReports
{
    /// <summary>
    /// Text and/or image drawn on every page, under the content or over it (IsOverlay).
    /// Transparencies are percentages: 0 is opaque, 100 invisible.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WaterMark
    {
        /// <summary>
        /// Counter shared by all instances; only Changed_pm advances it, and it does so atomically,
        /// so ids stay unique across instances and threads.
        /// </summary>
        private static int _lastStateId_pm;

        private bool _visible_pm = true;
        private bool _isOverlay_pm;
        private string _text_pm = string.Empty;
        private Font _font_pm = new Font("Arial", 48f, FontStyle.Bold);
        private Color _foreColor_pm = Color.LightGray;
        private int _textTransparency_pm;
        private int _imageTransparency_pm;
        private ContentAlignment _textAlign_pm = ContentAlignment.MiddleCenter;
        private bool _rightToLeft_pm;
        private Angle _angle_pm = Angle.Angle0;
        private Image _image_pm;
        private PictureAlignment _imageAlignment_pm = PictureAlignment.Center;
        private SizeMode _imageSizeMode_pm = SizeMode.Clip;
        private int _stateId_pm;

        public WaterMark()
        {
            // Gives each new instance an id that no other instance holds.
            Changed_pm();
        }

        /// <summary>Changes whenever a property changes, so cached renderings can be rebuilt.</summary>
        [Browsable(false)]
        public int StateId_zm { get { return _stateId_pm; } }

        private void Changed_pm()
        {
            // Example: the first instance built gets 1; setting its Text makes it 2; a second new
            // instance then gets 3.
            _stateId_pm = System.Threading.Interlocked.Increment(ref _lastStateId_pm);
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(true)]
        public bool Visible { get { return _visible_pm; } set { _visible_pm = value; Changed_pm(); } }

        /// <summary>Drawn over the page content instead of under it.</summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(false)]
        public bool IsOverlay { get { return _isOverlay_pm; } set { _isOverlay_pm = value; Changed_pm(); } }

        /// <summary>
        /// A null value is stored as empty, so the Length check in Render never sees null.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue("")]
        public string Text { get { return _text_pm; } set { _text_pm = value == null ? string.Empty : value; Changed_pm(); } }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        public Font Font { get { return _font_pm; } set { _font_pm = value; Changed_pm(); } }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        public Color ForeColor { get { return _foreColor_pm; } set { _foreColor_pm = value; Changed_pm(); } }

        /// <summary>
        /// Out-of-range values are clamped, not rejected: 150 is stored as 100 and -5 as 0.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(0)]
        public int TextTransparency { get { return _textTransparency_pm; } set { _textTransparency_pm = Math.Max(0, Math.Min(100, value)); Changed_pm(); } }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(0)]
        public int ImageTransparency { get { return _imageTransparency_pm; } set { _imageTransparency_pm = Math.Max(0, Math.Min(100, value)); Changed_pm(); } }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(ContentAlignment.MiddleCenter)]
        public ContentAlignment TextAlign { get { return _textAlign_pm; } set { _textAlign_pm = value; Changed_pm(); } }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), DefaultValue(false)]
        public bool RightToLeft { get { return _rightToLeft_pm; } set { _rightToLeft_pm = value; Changed_pm(); } }

        /// <summary>Rotation of the text; Angle90 turns it counter-clockwise.</summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        public Angle StdTxtAngle_zm { get { return _angle_pm; } set { _angle_pm = value; Changed_pm(); } }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        public Image Image { get { return _image_pm; } set { _image_pm = value; Changed_pm(); } }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        public PictureAlignment ImageAlignment { get { return _imageAlignment_pm; } set { _imageAlignment_pm = value; Changed_pm(); } }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        public SizeMode ImageSizeMode { get { return _imageSizeMode_pm; } set { _imageSizeMode_pm = value; Changed_pm(); } }

        /// <summary>
        /// Draws the image, then the text, into bounds (page units of g: inches, or display pixels).
        /// </summary>
        public void Render(Graphics g, RectangleF bounds)
        {
            // Saving first means the clip here and the translate and rotate in RenderText_pm do
            // not leak into the caller's Graphics.
            GraphicsState gs_pm = g.Save();
            // Intersect keeps any clip the caller already set; anything drawn past the bounds is
            // cut off.
            g.SetClip(bounds, CombineMode.Intersect);
            if (_image_pm != null)
                RenderImage_pm(g, bounds);
            // Text is skipped when it is empty or when Font is null.
            if (_text_pm.Length > 0 && _font_pm != null)
                RenderText_pm(g, bounds);
            g.Restore(gs_pm);
        }

        private void RenderImage_pm(Graphics g, RectangleF bounds)
        {
            // Natural size: image pixels at their resolution, in the units of g.
            float unitsPerInch_pm = g.PageUnit == GraphicsUnit.Inch ? 1f : 96f * obtaDexGraphics_zm.GetScaleDpi();
            // A resolution of zero or less falls back to 96.
            float dpiX_pm = _image_pm.HorizontalResolution > 0 ? _image_pm.HorizontalResolution : 96f;
            float dpiY_pm = _image_pm.VerticalResolution > 0 ? _image_pm.VerticalResolution : 96f;
            // Example: a 300-pixel-wide image at 150 dpi is 2 inches wide, which is 2 in inch
            // units or 192 units at a GetScaleDpi of 1.
            SizeF size_pm = new SizeF(_image_pm.Width / dpiX_pm * unitsPerInch_pm, _image_pm.Height / dpiY_pm * unitsPerInch_pm);
            // Every mode except StretchImage and Zoom keeps the natural size, and the clip trims
            // any overflow.
            if (_imageSizeMode_pm == SizeMode.StretchImage)
                size_pm = bounds.Size;
            else if (_imageSizeMode_pm == SizeMode.Zoom)
            {
                // Zoom keeps the aspect ratio and may enlarge the image. Example: natural size 4x2
                // in bounds 8x8 gives scale min(2, 4) = 2, so the image is drawn at 8x4.
                float scale_pm = Math.Min(bounds.Width / size_pm.Width, bounds.Height / size_pm.Height);
                size_pm = new SizeF(size_pm.Width * scale_pm, size_pm.Height * scale_pm);
            }
            // The alignment's name tells the side: ...Left / ...Right, Top... / Bottom..., else centred.
            string a_pm = _imageAlignment_pm.ToString();
            // fx and fy are the share of the leftover space placed before the image. Example:
            // bounds width 8, image width 6 and a Right alignment give x = X + 2. An image larger
            // than the bounds has negative leftover space, so centring makes it overflow both
            // sides equally.
            float fx_pm = a_pm.EndsWith("Left") ? 0f : a_pm.EndsWith("Right") ? 1f : 0.5f;
            float fy_pm = a_pm.StartsWith("Top") ? 0f : a_pm.StartsWith("Bottom") ? 1f : 0.5f;
            RectangleF dest_pm = new RectangleF(bounds.X + (bounds.Width - size_pm.Width) * fx_pm,
                bounds.Y + (bounds.Height - size_pm.Height) * fy_pm, size_pm.Width, size_pm.Height);
            using (ImageAttributes ia_pm = new ImageAttributes())
            {
                ColorMatrix cm_pm = new ColorMatrix();
                // Matrix33 scales alpha: a transparency of 25 gives 0.75.
                cm_pm.Matrix33 = (100 - _imageTransparency_pm) / 100f;
                ia_pm.SetColorMatrix(cm_pm);
                // The three points are the upper-left, upper-right and lower-left corners of the
                // destination, and the source rectangle is the whole image in pixels.
                g.DrawImage(_image_pm, new PointF[] { dest_pm.Location, new PointF(dest_pm.Right, dest_pm.Top), new PointF(dest_pm.Left, dest_pm.Bottom) },
                    new RectangleF(0, 0, _image_pm.Width, _image_pm.Height), GraphicsUnit.Pixel, ia_pm);
            }
        }

        private void RenderText_pm(Graphics g, RectangleF bounds)
        {
            // Integer arithmetic: a transparency of 40 gives 255 * 60 / 100 = 153.
            int alpha_pm = 255 * (100 - _textTransparency_pm) / 100;
            // Angle270 maps to +90. Any angle value not listed maps to 0.
            int deg_pm = _angle_pm == Angle.Angle90 ? -90 : _angle_pm == Angle.Angle180 ? 180 : _angle_pm == Angle.Angle270 ? 90 : 0;
            bool across_pm = deg_pm == 90 || deg_pm == -90;
            // At ±90 degrees the layout box swaps width and height, so after rotation it covers
            // the bounds.
            float w_pm = across_pm ? bounds.Height : bounds.Width;
            float h_pm = across_pm ? bounds.Width : bounds.Height;
            using (StringFormat sf_pm = new StringFormat())
            using (Brush br_pm = new SolidBrush(Color.FromArgb(alpha_pm, _foreColor_pm)))
            {
                int a_pm = (int)_textAlign_pm;
                // ContentAlignment: one bit per cell, rows of 1/2/4 (top), 16/32/64, 256/512/1024.
                int col_pm = (a_pm & 0x111) != 0 ? 0 : (a_pm & 0x222) != 0 ? 1 : 2;
                int row_pm = a_pm < 0x10 ? 0 : a_pm < 0x100 ? 1 : 2;
                // StringAlignment values are Near 0, Center 1 and Far 2, so the column and row
                // cast directly.
                sf_pm.Alignment = (StringAlignment)col_pm;
                sf_pm.LineAlignment = (StringAlignment)row_pm;
                // With right-to-left layout, Near and Far swap sides.
                if (_rightToLeft_pm)
                    sf_pm.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                // Rotating about the centre of the bounds keeps the layout box, which is centred
                // on the origin, centred for every angle.
                g.TranslateTransform(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
                g.RotateTransform(deg_pm);
                // The translate and rotate stay on g until Render restores the saved state.
                g.DrawString(_text_pm, _font_pm, br_pm, new RectangleF(-w_pm / 2f, -h_pm / 2f, w_pm, h_pm), sf_pm);
            }
        }
    }
}
