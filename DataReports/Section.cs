/*
 * Describes the report's bands as designer components. Section holds the state every band shares:
 * height, back color, visibility, the grow and shrink flags, its control collection and two
 * events. Each subclass fixes its SectionType in its constructor and publishes only those shared
 * protected layout fields that apply to its band. Constructors chain so Section's defaults are set
 * first, then the subclass type, then any given name. Height holds design pixels until
 * ConvertToInch_zm divides it by 96 once, and the internal Call methods raise the events and
 * report whether any handler was attached.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DataReports
{
    #region Section Class
    /// <summary>
    /// A band of the report. Height is in design pixels (96 per inch) until ConvertToInch_zm turns
    /// it into inches for generation.
    /// </summary>
    [ToolboxItem(false)]
    [ToolboxItemFilter("DataReports", ToolboxItemFilterType.Prevent)]
    public class Section : System.ComponentModel.Component
    {
        /// <summary>
        /// Set only by the subclass constructors; a bare Section keeps the enum's zero value, and
        /// outside code can only read it through Type.
        /// </summary>
        protected SectionType _Type_zm;
        protected string _Name_zm;
        /// <summary>
        /// _KeepTogether_zm, _NewPage_zm and _PrintAtBottom_zm live here, but only subclasses whose
        /// band supports them publish them as properties; elsewhere they keep their constructor
        /// values (false, NewPage.None, false).
        /// </summary>
        protected bool _KeepTogether_zm;
        protected NewPage _NewPage_zm;
        protected bool _PrintAtBottom_zm;

        /// <summary>
        /// In design pixels before ConvertToInch_zm and in inches after it; _isInch_pm records
        /// which.
        /// </summary>
        private float _height_pm;
        private Color _backColor_pm;
        private bool _visible_pm;
        private bool _canGrow_pm;
        private bool _canShrink_pm;
        private bool _isDirty_pm;
        /// <summary>
        /// Guards ConvertToInch_zm so the division by 96 happens at most once per instance.
        /// </summary>
        private bool _isInch_pm;
        private obtaDexControlCollection _controls_pm;

        /// <summary>Position of the section in the report, set before generation.</summary>
        internal int index_zm;
        internal bool hasBookmark;
        internal float measuredHeight;

        /// <summary>
        /// Backing delegates for the Initialize and OnPrint events, kept internal so the Call
        /// methods can test and invoke them directly.
        /// </summary>
        internal System.EventHandler initialize;
        internal System.EventHandler onPrint;

        public Section()
            : base()
        {
            _Name_zm = string.Empty;
            _NewPage_zm = NewPage.None;
            // 36 design pixels, which ConvertToInch_zm turns into 0.375 inch (36 / 96).
            _height_pm = 36;
            _backColor_pm = Color.Transparent;
            _visible_pm = true;
            // These two values match the DefaultValue attributes on CanGrow and CanShrink, so the
            // constructor and those attributes have to change together.
            _canGrow_pm = true;
            _controls_pm = new obtaDexControlCollection();
        }

        /// <summary>
        /// Chains to the parameterless constructor so all defaults are set before the name is
        /// stored.
        /// </summary>
        public Section(string name)
            : this()
        {
            _Name_zm = name;
        }

        [Browsable(false)]
        public SectionType Type
        {
            get { return _Type_zm; }
        }

        /// <summary>
        /// A section created by a designer host shows its site name; setting it renames the site.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Design"), Description("Indicates the name used to identify the section.")]
        public string Name
        {
            get
            {
                // A sited section reports the designer's site name, so a rename in the designer
                // shows up here. The stored field is used when there is no site or when
                // Helper.IsNullString accepts the site name.
                if (Site != null && !Helper.IsNullString(Site.Name))
                    return Site.Name;
                return _Name_zm;
            }
            set
            {
                _Name_zm = value;
                // Both the field and the site name are written, so the getter returns the new
                // value with or without a site.
                if (Site != null)
                    Site.Name = value;
            }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Layout"), Description("Height of the section.")]
        public float Height
        {
            // No conversion or check happens here. The value is read and written in the section's
            // current unit, so a pixel value set after ConvertToInch_zm stays unconverted.
            get { return _height_pm; }
            set { _height_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Background color of the section.")]
        public Color BackColor
        {
            get { return _backColor_pm; }
            set { _backColor_pm = value; }
        }
        /// <summary>
        /// Designer serialization convention: BackColor is written only when it differs from its
        /// Transparent default.
        /// </summary>
        public Boolean ShouldSerializeBackColor()
        {
            return _backColor_pm != Color.Transparent;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Behavior"), Description("Indicates whether the section is printed."), DefaultValue(true)]
        public bool Visible
        {
            get { return _visible_pm; }
            set { _visible_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Behavior"), Description("Indicates whether the section grows to fit its controls."), DefaultValue(true)]
        public bool CanGrow
        {
            get { return _canGrow_pm; }
            set { _canGrow_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Behavior"), Description("Indicates whether the section shrinks to fit its controls."), DefaultValue(false)]
        public bool CanShrink
        {
            get { return _canShrink_pm; }
            set { _canShrink_pm = value; }
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization; nothing in this class
        /// sets or reads it.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDirty
        {
            get { return _isDirty_pm; }
            set { _isDirty_pm = value; }
        }

        /// <summary>
        /// Content visibility makes the designer serialize the controls inside the collection
        /// rather than replace the collection, which has no setter.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public obtaDexControlCollection Controls
        {
            get { return _controls_pm; }
        }

        [Category("Events"), Description("")]
        public event System.EventHandler Initialize
        {
            // Delegate.Combine and Delegate.Remove accept a null field, so the first add and the
            // last remove need no special case. Removing a handler that was never added leaves the
            // field unchanged.
            add { initialize = (System.EventHandler)Delegate.Combine(initialize, value); }
            remove { initialize = (System.EventHandler)Delegate.Remove(initialize, value); }
        }

        /// <summary>
        /// Raised before the section is drawn; the sender is the section's SectionContext.
        /// </summary>
        [Category("Events"), Description("")]
        public event System.EventHandler OnPrint
        {
            add { onPrint = (System.EventHandler)Delegate.Combine(onPrint, value); }
            remove { onPrint = (System.EventHandler)Delegate.Remove(onPrint, value); }
        }

        /// <summary>
        /// Design pixels to inches, once; the controls are converted by their own callers.
        /// </summary>
        public void ConvertToInch_zm()
        {
            // Example: Height 144 becomes 1.5 inches on the first call. A second call sees
            // _isInch_pm and leaves 1.5 alone instead of dividing it to 0.015625.
            if (!_isInch_pm)
            {
                _height_pm /= 96f;
                _isInch_pm = true;
            }
        }

        /// <summary>
        /// Returns whether a handler was attached, as the report's Call* methods do.
        /// </summary>
        internal bool CallInitialize()
        {
            // With no handler attached nothing runs and false is returned; otherwise every
            // attached handler runs with this section as sender.
            if (initialize == null)
                return false;
            initialize(this, System.EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// sc is the section's SectionContext, handed to the handlers as sender.
        /// </summary>
        internal bool CallOnPrint(object sc)
        {
            // Follows the same pattern as CallInitialize, except that the handlers receive sc as
            // sender instead of this section.
            if (onPrint == null)
                return false;
            onPrint(sc, System.EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Paints the section's controls at design time (sender is the designer's section view).
        /// </summary>
        public void OnPaint_zm(object sender, PaintEventArgs e)
        {
            // Each control paints itself in collection order, so where controls overlap a later
            // one is drawn over an earlier one; sender and e are passed through unchanged.
            foreach (obtaDexControl c in _controls_pm)
            {
                c.OnPaint_zm(sender, e);
            }
        }
    }
    #endregion

    #region Header Classes
    /// <summary>
    /// ReportHeader, GroupHeader, Detail and ReportFooter each re-declare a NewPage property over
    /// the shared _NewPage_zm field, with a ShouldSerializeNewPage that skips the NewPage.None
    /// default. PageHeader and PageFooter expose no such property, so their value stays None.
    /// </summary>
    [ToolboxItem(false)]
    [ToolboxItemFilter("DataReports", ToolboxItemFilterType.Prevent)]
    public class ReportHeader : Section
    {
        private bool _printBeforePageHeader_pm;

        /// <summary>
        /// Runs Section's constructor first, then fixes the type; the named constructor below
        /// chains here and sets the name last.
        /// </summary>
        public ReportHeader()
            : base()
        {
            _Type_zm = SectionType.ReportHeader;
        }

        public ReportHeader(string name)
            : this()
        {
            _Name_zm = name;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether a new page should be inserted before and/or after printing the section")]
        public NewPage NewPage
        {
            get { return this._NewPage_zm; }
            set { this._NewPage_zm = value; }
        }
        public Boolean ShouldSerializeNewPage()
        {
            return NewPage != NewPage.None;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether the section is printed above the page header of the first page"), DefaultValue(false)]
        public bool PrintBeforePageHeader
        {
            get { return _printBeforePageHeader_pm; }
            set { _printBeforePageHeader_pm = value; }
        }
    }

    [ToolboxItem(false)]
    [ToolboxItemFilter("DataReports", ToolboxItemFilterType.Prevent)]
    public class PageHeader : Section
    {
        public PageHeader()
            : base()
        {
            _Type_zm = SectionType.PageHeader;
        }

        public PageHeader(string name)
            : this()
        {
            _Name_zm = name;
        }
    }

    /// <summary>
    /// GroupHeader adds grouping settings (GroupFields, GroupKeepTogether, RepeatAllPages) and a
    /// designer Index that is separate from Section's internal index_zm.
    /// </summary>
    [ToolboxItem(false)]
    [ToolboxItemFilter("DataReports", ToolboxItemFilterType.Prevent)]
    public class GroupHeader : Section
    {
        /// <summary>
        /// Null until assigned; the constructor creates no empty array.
        /// </summary>
        private string[] _groupFields_pm;
        private GroupKeepTogether _groupKeepTogether_pm;
        private bool _repeatAllPages_pm;
        private int _index_pm;

        public GroupHeader()
            : base()
        {
            _Type_zm = SectionType.GroupHeader;
        }

        public GroupHeader(string name)
            : this()
        {
            _Name_zm = name;
        }

        /// <summary>
        /// Data fields whose change starts a new group. When empty, the header's bound text boxes
        /// are the group keys.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Data"), Description("Data fields whose change starts a new group")]
        [Editor(typeof(DataReports.UITypeEditorList), typeof(System.Drawing.Design.UITypeEditor))]
        public string[] GroupFields
        {
            get { return _groupFields_pm; }
            set { _groupFields_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether a new page should be inserted before and/or after printing the section")]
        public NewPage NewPage
        {
            get { return this._NewPage_zm; }
            set { this._NewPage_zm = value; }
        }
        public Boolean ShouldSerializeNewPage()
        {
            return NewPage != NewPage.None;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether the group is kept together on one page")]
        public GroupKeepTogether GroupKeepTogether
        {
            get { return _groupKeepTogether_pm; }
            set { _groupKeepTogether_pm = value; }
        }
        public Boolean ShouldSerializeGroupKeepTogether()
        {
            // Written only when it is not the enum's zero value, which is also what a new
            // GroupHeader starts with, since the constructor does not set it.
            return _groupKeepTogether_pm != default(GroupKeepTogether);
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether the section should be printed on a single page"), DefaultValue(false)]
        public bool KeepTogether
        {
            get { return this._KeepTogether_zm; }
            set { this._KeepTogether_zm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether the section is repeated on every page of its group"), DefaultValue(false)]
        public bool RepeatAllPages
        {
            get { return _repeatAllPages_pm; }
            set { _repeatAllPages_pm = value; }
        }

        /// <summary>
        /// Position of the header in the report, kept by the designer for reordering and undo.
        /// </summary>
        [Browsable(false)]
        public int Index
        {
            get { return _index_pm; }
            set { _index_pm = value; }
        }
    }

    [ToolboxItem(false)]
    [ToolboxItemFilter("DataReports", ToolboxItemFilterType.Prevent)]
    public class Detail : Section
    {
        private MultiColumn _multiColumn_pm;

        public Detail()
            : base()
        {
            _Type_zm = SectionType.Detail;
            // Created once here. MultiColumn has no setter, so its settings are changed through
            // this instance and serialized as content.
            _multiColumn_pm = new MultiColumn();
        }

        public Detail(string name)
            : this()
        {
            _Name_zm = name;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Layout"), Description("Prints the detail in several columns")]
        public MultiColumn MultiColumn
        {
            get { return _multiColumn_pm; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether a new page should be inserted before and/or after printing the section")]
        public NewPage NewPage
        {
            get { return this._NewPage_zm; }
            set { this._NewPage_zm = value; }
        }
        public Boolean ShouldSerializeNewPage()
        {
            return NewPage != NewPage.None;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether the section should be printed on a single page"), DefaultValue(false)]
        public bool KeepTogether
        {
            get { return this._KeepTogether_zm; }
            set { this._KeepTogether_zm = value; }
        }
    }
    #endregion

    #region Footer Classes
    [ToolboxItem(false)]
    [ToolboxItemFilter("DataReports", ToolboxItemFilterType.Prevent)]
    public class PageFooter : Section
    {
        public PageFooter()
            : base()
        {
            _Type_zm = SectionType.PageFooter;
        }

        public PageFooter(string name)
            : this()
        {
            _Name_zm = name;
        }
    }

    [ToolboxItem(false)]
    [ToolboxItemFilter("DataReports", ToolboxItemFilterType.Prevent)]
    public class ReportFooter : Section
    {
        public ReportFooter()
            : base()
        {
            _Type_zm = SectionType.ReportFooter;
        }

        public ReportFooter(string name)
            : this()
        {
            _Name_zm = name;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether the section should be printed on a single page"), DefaultValue(false)]
        public bool KeepTogether
        {
            get { return this._KeepTogether_zm; }
            set { this._KeepTogether_zm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether a new page should be inserted before and/or after printing the section")]
        public NewPage NewPage
        {
            get { return this._NewPage_zm; }
            set { this._NewPage_zm = value; }
        }
        public Boolean ShouldSerializeNewPage()
        {
            return NewPage != NewPage.None;
        }

        /// <summary>
        /// Only ReportFooter exposes _PrintAtBottom_zm; in every other band it stays false.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether the section should be printed at the bottom of the page immediately before any page footer section"), DefaultValue(false)]
        public bool PrintAtBottom
        {
            get { return this._PrintAtBottom_zm; }
            set { this._PrintAtBottom_zm = value; }
        }
    }
    #endregion
}
