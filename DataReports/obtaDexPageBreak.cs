/*
 * Marks where a new page starts, at the control's Top. Both constructors set its type and turn it
 * on. In the designer it paints as a dashed line at Top across the clip width, red while Enabled
 * and grey otherwise.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DataReports
{
    /// <summary>
    /// A zero-height marker: when Enabled, a new page starts at its Top.
    /// </summary>
    public class obtaDexPageBreak : obtaDexControl
    {
        public obtaDexPageBreak()
        {
            _Type_zm = ControlType.PageBreak;
            // Starts on, matching its DefaultValue of true.
            Enabled = true;
        }

        public obtaDexPageBreak(string name)
            : this()
        {
            _Name_zm = name;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm), Category("Behavior"), DefaultValue(true)]
        public bool Enabled { get; set; }

        public override void OnPaint_zm(object sender, PaintEventArgs e)
        {
            using (Pen pen = new Pen(Enabled ? Color.Red : Color.Gray) { DashStyle = DashStyle.Dash })
                e.Graphics.DrawLine(pen, 0, Top, e.ClipRectangle.Right, Top);
        }
    }
}
