using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// An image, given directly, by file path, or by a bound field (image bytes or a path),
    /// placed by PictureAlignment and sized by SizeMode.
    /// </summary>
    public class obtaDexPicture : obtaDexControl
    {
        private Image _image_pm;
        private string _imageFile_pm;
        private PictureAlignment _alignment_pm = PictureAlignment.TopLeft;
        private SizeMode _sizeMode_pm = SizeMode.Clip;
        private Color _backColor_pm = Color.Transparent;
        private obtaDexField _Field_pm;

        public obtaDexPicture()
        {
            _Type_zm = ControlType.Picture;
        }

        public obtaDexPicture(string name)
            : this()
        {
            _Name_zm = name;
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public obtaDexField Field
        {
            set { _Field_pm = value; }
        }

        /// <summary>
        /// With a bound field: its value as an image (an Image, or encoded image bytes); a field
        /// holding a path leaves this null and gives ImageFile instead.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Data"), DefaultValue(null)]
        public Image Image
        {
            get
            {
                if (_Field_pm == null) return _image_pm;
                object v = _Field_pm.Value;
                if (v is Image) return (Image)v;
                if (v is byte[] && ((byte[])v).Length > 0)
                {
                    try { return Image.FromStream(new MemoryStream((byte[])v)); }
                    catch (ArgumentException) { return null; }
                }
                return null;
            }
            set { _image_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Data"), DefaultValue(null)]
        public string ImageFile
        {
            get { return (_Field_pm != null) ? _Field_pm.Value as string : _imageFile_pm; }
            set { _imageFile_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(PictureAlignment.TopLeft)]
        public PictureAlignment PictureAlignment
        {
            get { return _alignment_pm; }
            set { Set_zm(ref _alignment_pm, value, Properties_zm.PictureAlignment_zm, PropertyChangeType.Image); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(SizeMode.Clip)]
        public SizeMode SizeMode
        {
            get { return _sizeMode_pm; }
            set { Set_zm(ref _sizeMode_pm, value, Properties_zm.SizeMode_zm, PropertyChangeType.Image); }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(typeof(Color), "Transparent")]
        public Color BackColor
        {
            get { return _backColor_pm; }
            set { Set_zm(ref _backColor_pm, value, Properties_zm.BackColor_zm, PropertyChangeType.Image); }
        }

        /// <summary>
        /// Draws a picture into bound (in the units of g): back colour, the image (loaded from
        /// imageFile when image is null; the loaded image is handed back through image), aligned
        /// and sized, clipped to bound, then the border.
        /// </summary>
        public void Render_zm(Graphics g, RectangleF bound, ref Image image, string imageFile, PictureAlignment alignment, SizeMode mode, Color back)
        {
            if (back != Color.Transparent)
                using (Brush b = new SolidBrush(back))
                    g.FillRectangle(b, bound);
            if (image == null && !string.IsNullOrEmpty(imageFile) && File.Exists(imageFile))
            {
                try { image = Image.FromFile(imageFile); }
                catch (OutOfMemoryException) { }
            }
            if (image != null)
            {
                Region clip = g.Clip;
                try
                {
                    g.SetClip(bound, System.Drawing.Drawing2D.CombineMode.Intersect);
                    g.DrawImage(image, GetImageRect_zm(g, bound, image, alignment, mode));
                }
                finally
                {
                    g.Clip = clip;
                }
            }
            _Border_zm.Render(g, bound);
        }

        /// <summary>
        /// Where the image goes in bound: stretched, zoomed (aspect kept, centred) or at its
        /// natural size placed by the alignment.
        /// </summary>
        internal static RectangleF GetImageRect_zm(Graphics g, RectangleF bound, Image image, PictureAlignment alignment, SizeMode mode)
        {
            if (mode == SizeMode.StretchImage)
                return bound;
            float perInch = Border.UnitsPerPoint_zm(g) * 72;
            // New bitmaps may report no resolution (libgdiplus): take them as 96 dpi.
            float w = image.Width / (image.HorizontalResolution > 0 ? image.HorizontalResolution : 96f) * perInch;
            float h = image.Height / (image.VerticalResolution > 0 ? image.VerticalResolution : 96f) * perInch;
            if (mode == SizeMode.Zoom)
            {
                float f = Math.Min(bound.Width / w, bound.Height / h);
                w *= f;
                h *= f;
                return new RectangleF(bound.X + (bound.Width - w) / 2, bound.Y + (bound.Height - h) / 2, w, h);
            }
            string a = alignment.ToString();
            float x = a.EndsWith("Left") ? bound.X : a.EndsWith("Right") ? bound.Right - w : bound.X + (bound.Width - w) / 2;
            float y = a.StartsWith("Top") ? bound.Y : a.StartsWith("Bottom") ? bound.Bottom - h : bound.Y + (bound.Height - h) / 2;
            return new RectangleF(x, y, w, h);
        }

        public override void OnPaint_zm(object sender, PaintEventArgs e)
        {
            Image image = _image_pm;
            PaintFrame_zm(e.Graphics, Color.Transparent);
            Render_zm(e.Graphics, Bounds, ref image, _imageFile_pm, _alignment_pm, _sizeMode_pm, _backColor_pm);
            if (_image_pm == null && image != null)
                image.Dispose();
        }
    }
}
