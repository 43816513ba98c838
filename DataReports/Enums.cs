using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace DataReports
{
    /// <summary>
    /// The shared enums of all parts. Where the parts name one value differently, the other names
    /// are alias members with the same value, hidden from the property grid; the first name of a
    /// value is the canonical one.
    /// </summary>
    [TypeConverter(typeof(AliasEnumConverter_zm))]
    public enum ControlType
    {
        TextBox,
        Label,
        Line,
        Picture,
        CheckBox,
        Shape,
        RichTextField,
        SubReport,
        PageBreak,
        Barcode,
        Chart,
        // Its own value: SectionContext switches on it beside Line.
        CrossSectionLine,
        CrossSectionBox,
        [Browsable(false)] Text = TextBox,
        [Browsable(false)] ExpressionBox = Label,
        [Browsable(false)] PictureBox = Picture,
        [Browsable(false)] RichText = RichTextField,
        [Browsable(false)] RichTextBox = RichTextField,
        [Browsable(false)] SubReportBox = SubReport,
        [Browsable(false)] ReportSummary = SubReport,
        [Browsable(false)] DummyField = PageBreak,
        [Browsable(false)] ImageBox = Barcode,
        [Browsable(false)] ChartBox = Chart,
        [Browsable(false)] Horizontal_Line = CrossSectionLine
    }

    /// <summary>
    /// Names a value of an enum with aliases by its canonical (first declared) name: Enum.ToString
    /// may pick any alias. Text is parsed as usual, so every alias is accepted.
    /// </summary>
    public class AliasEnumConverter_zm : EnumConverter
    {
        public AliasEnumConverter_zm(Type type) : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
                foreach (FieldInfo f in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (f.GetValue(null).Equals(value))
                        return f.Name;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public enum SectionType
    {
        ReportHeader,
        PageHeader,
        GroupHeader,
        Detail,
        GroupFooter,
        PageFooter,
        ReportFooter
    }

    public enum AggregateType
    {
        None,
        Sum,
        Count,
        Avg,
        Min,
        Max,
        StdDev,
        StdDevP,
        Var,
        VarP
    }

    public enum SummaryRunning
    {
        None,
        Group,
        All
    }

    public enum NewPage
    {
        None,
        Before,
        After,
        BeforeAfter
    }

    public enum GroupKeepTogether
    {
        None,
        All
    }

    public enum LineStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        None
    }

    public enum ShapeStyle
    {
        Rectangle,
        Ellipse
    }

    [TypeConverter(typeof(AliasEnumConverter_zm))]
    public enum SizeMode
    {
        Clip,
        StretchImage,
        Zoom,
        [Browsable(false)] Normal = Clip,
        [Browsable(false)] Stretch = StretchImage,
        [Browsable(false)] Squeeze = Zoom
    }

    public enum PictureAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        Center,
        BottomLeft,
        BottomRight
    }

    /// <summary>
    /// Text rotation, counter-clockwise. Angle0 must stay 0: the engine tests (int)Angle == 0.
    /// </summary>
    [TypeConverter(typeof(AliasEnumConverter_zm))]
    public enum Angle
    {
        Angle0 = 0,
        Angle90,
        Angle180,
        Angle270,
        [Browsable(false)] _0 = Angle0,
        [Browsable(false)] NoRotation = Angle0,
        [Browsable(false)] Up = Angle0,
        [Browsable(false)] _90 = Angle90,
        [Browsable(false)] Right = Angle90,
        [Browsable(false)] _180 = Angle180,
        [Browsable(false)] Down = Angle180,
        [Browsable(false)] _270 = Angle270,
        [Browsable(false)] Left = Angle270
    }

    /// <summary>
    /// Which piece of a cross-section control a row holds: None the middle (sides only), Top the
    /// start (top edge drawn), Bottom the end (bottom edge drawn), Both a closed box.
    /// </summary>
    [TypeConverter(typeof(AliasEnumConverter_zm))]
    public enum CrossSectionVertex_zm
    {
        None,
        Top,
        Bottom,
        Both,
        [Browsable(false)] Segment = None,
        [Browsable(false)] LeftRightOf = None,
        [Browsable(false)] top = Top,
        [Browsable(false)] Left = Top,
        [Browsable(false)] LeftOf = Top,
        [Browsable(false)] bottom = Bottom,
        [Browsable(false)] Right = Bottom,
        [Browsable(false)] RightOf = Bottom,
        [Browsable(false)] Center = Both,
        [Browsable(false)] BottomOf = Both
    }

    public enum ScriptLanguage
    {
        CSharp,
        vbnet
    }

    [TypeConverter(typeof(AliasEnumConverter_zm))]
    public enum ReportUnits
    {
        Inch,
        Centimeter,
        [Browsable(false)] inch_Units = Inch,
        [Browsable(false)] cm_Units = Centimeter
    }

    public enum PageOrientation
    {
        Portrait,
        Landscape
    }

    /// <summary>
    /// The script entry points the engine invokes.
    /// </summary>
    public enum Methods
    {
        Start,
        End,
        DataInitialize,
        DataFetch,
        NoData,
        Initialize,
        OnPrint,
        PageInitialize
    }

    public enum ImageType
    {
        Png,
        Bmp,
        Gif,
        Jpeg,
        Emf,
        Wmf,
        Tiff
    }

    public enum UIStyle
    {
        StyleManagerControlled
    }

    /// <summary>
    /// Border side styles: the XLSX and DOCX exporters each map their own subset.
    /// </summary>
    public enum BorderLineStyle
    {
        None,
        Solid,
        Dash,
        DashDot,
        DashDotDot,
        Dot,
        Double,
        ThickSolid,
        ExtraThickSolid,
        ThickDot,
        ThickDouble,
        ThickDash,
        ThickDashDot,
        ThickDashDotDot,
        ExThickTnThin,
        DashDotStroked,
        Thick,
        ThinThickSmallGap,
        Triple,
        ThinThickMedGap,
        ThinThickLargeGap
    }

    /// <summary>
    /// Whether the layout file writes a property: Visible_zm as a value, Content_zm as the
    /// properties of the object it holds, Hidden_zm not at all.
    /// </summary>
    public enum XmlSerializationVisibility_zm
    {
        Hidden_zm,
        Visible_zm,
        Content_zm
    }
}
