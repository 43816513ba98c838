using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// A nested report printed inside one band; the band grows or shrinks to its rows when allowed.
    /// </summary>
    public class obtaDexSubReport : obtaDexControl
    {
        public obtaDexSubReport()
        {
            _Type_zm = ControlType.SubReport;
            BackColor = Color.Transparent;
        }

        public obtaDexSubReport(string name)
            : this()
        {
            _Name_zm = name;
        }

        [Category("Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public obtaDexReport Report { get; set; }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Behavior"), DefaultValue(false)]
        public bool CanGrow { get; set; }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Behavior"), DefaultValue(false)]
        public bool CanShrink { get; set; }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Appearance"), DefaultValue(typeof(Color), "Transparent")]
        public Color BackColor { get; set; }

        /// <summary>
        /// Draws the sub-report's frame (back colour and border) into r; its rows are drawn after.
        /// </summary>
        public void Render_zm(Graphics g, RectangleF r)
        {
            if (BackColor != Color.Transparent)
                using (Brush b = new SolidBrush(BackColor))
                    g.FillRectangle(b, r);
            _Border_zm.Render(g, r);
        }

        public override void OnPaint_zm(object sender, PaintEventArgs e)
        {
            PaintFrame_zm(e.Graphics, BackColor);
            PaintText_zm(e.Graphics, "SubReport: " + Name, Bounds, Control.DefaultFont, Color.Gray, ContentAlignment.MiddleCenter, true, false);
        }
    }
}
