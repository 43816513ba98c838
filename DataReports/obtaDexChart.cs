/*
 * Shows a ChartEx in a report control by drawing it as a bitmap. The chart is sized to the control
 * and rendered into a memory stream in the chosen ImageFormat, then read back as an Image. This
 * happens either on each paint or once through UpdateChart, which caches the result for
 * ChartImage. Painting draws that image clipped to the control's rectangle, then runs the base
 * paint and the border.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;

namespace DataReports
{
    /// <summary>
    /// Report control that displays a chart.
    /// </summary>
    [DefaultProperty("Chart")]
    public class obtaDexChart : obtaDexControl
    {
        private Image _chartImage_pm = null;
        private ImageFormat _imagFormat_pm = ImageFormat.Png;
        private ChartEx _chart_pm = null;
        private obtaDexField _Field_pm = null;

        public obtaDexChart()
        {
            _Type_zm = ControlType.Chart;
        }

        public obtaDexChart(string name)
            : this()
        {
            _Name_zm = name;

        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)]
        public obtaDexField Field
        {
            set
            {
                _Field_pm = value;
            }
        }


        /// <summary>
        /// Sets or Gets the Chart
        /// </summary>
        [Category("Chart-Design"),
        Description("Sets or Gets the Chart")]
        public ChartEx Chart
        {
            get { return _chart_pm; }
            set { _chart_pm = value; }
        }

        /// <summary>
        /// Sets or Gets the Chart ImageFromat
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm),
        Category("Chart-Design"),
        Description("Sets or Gets the Chart ImageFromat")]
        public ImageFormat ImageFormat
        {
            get { return _imagFormat_pm; }
            set { _imagFormat_pm = value; }
        }

        /// <summary>
        /// Designer convention: the format is persisted only when it differs from the PNG default
        /// set on the field.
        /// </summary>
        public bool ShouldSerializeImageFormat()
        {
            return (ImageFormat != ImageFormat.Png);
        }

        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image ChartImage
        {
            get { return _chartImage_pm; }
        }

        public override void OnPaint_zm(object sender, PaintEventArgs e)
        {
            // Without a chart nothing is drawn, not even the base paint or the border.
            if (_chart_pm == null)
                return;

            Graphics g = e.Graphics;
            Region r = g.Clip;
            MemoryStream ms = null;
            Image mkImg = null;
            try
            {
                _chart_pm.Top = 0;
                _chart_pm.Left = 0;
                _chart_pm.Width = (int)Width;
                _chart_pm.Height = (int)Height;
                ms = new MemoryStream();
                _chart_pm.SaveImage(ms, _imagFormat_pm);
                // Writing leaves the position at the end, so rewinding lets Image.FromStream read
                // from the start.
                ms.Position = 0;
                mkImg = Image.FromStream(ms);
                // The clip keeps the image inside the control's bounds, and the original clip
                // region is restored in finally.
                g.Clip = new Region(new Rectangle((int)Left, (int)Top, (int)Width, (int)Height));
               g.DrawImage(mkImg, (int)Left, (int)Top);
            }
            finally
            {
                g.Clip = r;
                // The image and stream live only for this paint, so both are released even if
                // drawing throws.
                if (mkImg != null) mkImg.Dispose();
            if (ms != null) { ms.Close(); ms.Dispose(); }
            }
            base.OnPaint_zm(sender, e);
            _Border_zm.Render(g, Bounds);
        }

        public void UpdateChart()
        {
            MemoryStream ms = null;
            // Any failure in this block sets the cached image to null and disposes the stream.
            try
            {
                Helper.CreateGraphics();
                _chart_pm.Top = 0;
                _chart_pm.Left = 0;
                // In inch units the size is scaled by 96 pixels per inch, so a 3-inch width
                // becomes 288 pixels. Otherwise the size is used as is.
                _chart_pm.Width = (int)(Width * (isInch ? 96 : 1));
                _chart_pm.Height =(int)( Height * (isInch ? 96 : 1));
                ms = new MemoryStream();
                _chart_pm.SaveImage(ms, _imagFormat_pm);
                ms.Position = 0;
                // The stream stays open on success because an Image from Image.FromStream needs
                // its stream for as long as the image lives.
                _chartImage_pm = Image.FromStream(ms);
            }
            catch { _chartImage_pm = null; if (ms != null) ms.Dispose(); }
        }
    }
}
