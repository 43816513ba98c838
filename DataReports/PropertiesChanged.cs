/*
 * Records, for each property group of a report control, which changes apply, using one enum field
 * per group. The constructor sets every group to None, so a new instance means nothing changed.
 * Readers test a group against None or NoChange, as PageSRField.GetNew does with Bound to decide
 * whether a subreport's bounds must be rebuilt from the control.
 */
namespace DataReports
{
    internal class PropertiesChanged
    {
        internal BoundChanged Bound;
        internal TextChanged Text;
        internal ColorChanged Color;
        internal LineChanged Line;
        internal LineBaseChanged LineBase;
        internal ImageChanged Image;
        internal ShapeChanged Shape;
        internal CheckChanged Check;
        internal RTFChanged RTF;

        internal BarChanged Bar;
        internal BarBaseChanged BarBase;
        internal BarCapChanged BarCap;
        internal BarTextChanged BarText;
        internal BarUPCChanged BarUPC;

        internal MarginChanged Margin;
        internal CrossSectionChanged CrossSection;

        // Every flag group is compared with this: the C# compiler takes a constant 0 for any enum.
        internal const int NoChange = 0;

        internal PropertiesChanged()
        {
            this.Bound = BoundChanged.None;
            this.Text = TextChanged.None;
            this.Color = ColorChanged.None;
            this.Line = LineChanged.None;
            this.LineBase = LineBaseChanged.None;
            this.Image = ImageChanged.None;
            this.Shape = ShapeChanged.None;
            this.Check = CheckChanged.None;
            this.RTF = RTFChanged.None;
            this.Bar = BarChanged.None;
            this.BarBase = BarBaseChanged.None;
            this.BarCap = BarCapChanged.None;
            this.BarText = BarTextChanged.None;
            this.BarUPC = BarUPCChanged.None;
            this.Margin = MarginChanged.None;
            this.CrossSection = CrossSectionChanged.None;
        }
    }
}
