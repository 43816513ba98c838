using System.ComponentModel;
using System.Windows.Forms.DataVisualization.Charting;

namespace DataReports
{
    /// <summary>
    /// The chart an obtaDexChart renders. Parent deliberately hides Control.Parent: it names the
    /// report control that owns the chart, not a window.
    /// </summary>
    public class ChartEx : Chart
    {
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new obtaDexChart Parent { get; set; }
    }
}
