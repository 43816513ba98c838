/*
 * Defines a report component and one section type used by its layouts. The report object holds
 * page setup through a shared PageSettings, the sections and cross-section controls, field
 * collections, a data adapter or data source that raises a change event, free-form text and
 * image-path properties, and events fired during generation. Generate builds the lazily created
 * Document only once; every LoadLayout and SaveLayout overload clears that guard, so the next
 * Generate call runs again. The byte-array image setters write the bytes to a temporary .bmp file
 * unless the stored path still points to an existing file. GroupFooter is a section whose type is
 * fixed to GroupFooter and which adds keep-together, new-page and print-at-bottom settings for the
 * layout serializer.
 */
using System ;
using System.Collections.Generic;
using System.IO ;
using System.Data ;
using System.Data.Common;
using System.Reflection;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.CodeDom;

namespace DataReports
{
    #region obtaDexReport Class
    /// <summary>
    /// Hidden from the toolbox. It implements ISupportInitialize, whose BeginInit/EndInit pair a
    /// designer calls around batched property assignment.
    /// </summary>
    [ToolboxItem(false)]
    public class obtaDexReport : System.ComponentModel.Component, System.ComponentModel.ISupportInitialize
    {
        private string _Version_pm;
        private float _ReportWidth_pm;
        private bool _IsDirty_pm;
        private long _MaxPages_pm;
        private string _Image1FilePath = "";
        private string _Image2FilePath = "";
        private string _Image3FilePath = "";
        private string _Image4FilePath = "";
        private string _ImageSignaturePath = "";
        private string _ReportNo = "";
        private string _InfoText1 = "";
        private string _InfoText2 = "";
        private string _InfoText3 = "";
        private string _InfoText4 = "";
        private string _InfoText5 = "";
        private string _InfoText6 = "";
        private string _InfoText7 = "";
        private string _InfoText8 = "";
        private string _InfoText9 = "";
        private string _InfoText10 = "";
        private string _InfoComments = "";
        private string _QueryPromptText = "";
        private string _QueryResultsText = "";
        private string _customFlds = "";
        /// <summary>
        /// Both colors are kept as strings starting at "0" and "-1". Nothing in this class parses
        /// or checks them.
        /// </summary>
        private string _TextColor = "0";
        private string _BackgroundColor = "-1";
        /// <summary>
        /// The defaults set here match the DefaultValue attributes and the ShouldSerialize methods
        /// below: ShowGrid true, RightToLeftLayout false, UseRollPaper false and units Inch. As a
        /// result, a fresh report writes none of those properties when a designer serializes it.
        /// </summary>
        public obtaDexReport()
            : base()
        {
            // The Version property exposes this field and has no setter, so this is the value it
            // reports.
            _Version_pm = "7.5.0.0";
            pagesetting_zm = new PageSettings();
            _Lang_pm = ScriptLanguage.CSharp;
            _Fields_pm = new FieldsCollection();
            // boundFields is a second FieldsCollection, separate from the public Fields
            // collection. It is internal, so only code in this assembly fills or reads it.
            boundFields = new FieldsCollection();
            _EOF_pm = false;
            _MaxPages_pm = 0;
            _generated_pm = false;
            _rightToLeftLayout_pm = false;
            _rptUnits_pm = ReportUnits.Inch;
            _showGrid_pm = true;
            _showMargin_pm = false;
            _useRollPaper_pm = false;
            bookmarkTitle = string.Empty;
            // The list is created here, so BookmarkTemplates returns an empty list rather than
            // null on a new report.
            bookmarkTemplates = new List<Bookmark>();
            bookmarkIntialized = false;
        }
        #region new2stimulsoft
        /// <summary>
        /// This path is also consulted by the ImageFile1 setter. If the path names an existing
        /// file, bytes assigned to ImageFile1 are ignored and this path stays as it is.
        /// </summary>
        [Category("Design")]
        [Description("stores logo filepath for Report")]
        public string Image1FilePath
        {
            get
            {
                return _Image1FilePath;
            }
            set
            {
                _Image1FilePath = value;
            }
        }
        public string Image2FilePath
        {
            get
            {
                return _Image2FilePath;
            }
            set
            {
                _Image2FilePath = value;
            }
        }
        public string Image3FilePath
        {
            get
            {
                return _Image3FilePath;
            }
            set
            {
                _Image3FilePath = value;
            }
        }
        public string Image4FilePath
        {
            get
            {
                return _Image4FilePath;
            }
            set
            {
                _Image4FilePath = value;
            }
        }

        public string ImageSignaturePath
        {
            get
            {
                return _ImageSignaturePath;
            }
            set
            {
                _ImageSignaturePath = value;
            }
        }

        /// <summary>
        /// Write-only. The setter turns image bytes into a file and records its path. A stored path
        /// whose file no longer exists is first cleared. If the path is then empty, the bytes go to
        /// the temp directory under an 8-character name plus ".bmp". For example, a GUID beginning
        /// 3F2A9C1B gives &lt;temp&gt;/3F2A9C1B.bmp. The path is adopted only if that file exists
        /// after writing.
        /// </summary>
        public byte[] ImageFile1
        {
            set
            {
                // Only a non-empty path is checked on disk. An empty path goes straight to the
                // temp-file branch below.
                if (_Image1FilePath.Length > 0)
                {
                    if (!File.Exists(_Image1FilePath))
                    {
                        _Image1FilePath = "";
                    }
                }
                if (_Image1FilePath.Length == 0)
                {
                    // Path.GetTempPath may or may not end with a separator, so one is appended
                    // when it is missing before the name is joined on.
                    string w_PathName = Path.GetTempPath();
                    // Takes the first 8 of the 32 uppercase hex characters from CreateUniqueID.
                    // Names are therefore random but much shorter than a full GUID.
                    string w_FileName = this.CreateUniqueID().Substring(0, 8);
                    if (!w_PathName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        w_PathName = w_PathName + Path.DirectorySeparatorChar;
                    }
                    w_FileName = w_PathName + w_FileName + ".bmp";
                    // WriteAllBytes creates or overwrites the file. A null value makes it throw,
                    // and in that case no path is recorded.
                    File.WriteAllBytes(w_FileName, value);
                    // The existence check gates the assignment. _Image1FilePath is set only when
                    // the file is actually on disk.
                    if (File.Exists(w_FileName) == true)
                    {
                        _Image1FilePath = w_FileName;
                    }

                }
                value = null;

            }
        }

        /// <summary>
        /// Same temp-file logic as ImageFile1, applied to _Image2FilePath.
        /// </summary>
        public byte[] ImageFile2
        {
            set
            {
                if (_Image2FilePath.Length > 0)
                {
                    if (!File.Exists(_Image2FilePath))
                    {
                        _Image2FilePath = "";
                    }
                }
                if (_Image2FilePath.Length == 0)
                {
                    string w_PathName = Path.GetTempPath();
                    string w_FileName = this.CreateUniqueID().Substring(0, 8);
                    if (!w_PathName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        w_PathName = w_PathName + Path.DirectorySeparatorChar;
                    }
                    w_FileName = w_PathName + w_FileName + ".bmp";
                    File.WriteAllBytes(w_FileName, value);
                    if (File.Exists(w_FileName) == true)
                    {
                        _Image2FilePath = w_FileName;
                    }

                }
                value = null;

            }
        }

        /// <summary>
        /// Same temp-file logic as ImageFile1, applied to _Image3FilePath.
        /// </summary>
        public byte[] ImageFile3
        {
            set
            {
                if (_Image3FilePath.Length > 0)
                {
                    if (!File.Exists(_Image3FilePath))
                    {
                        _Image3FilePath = "";
                    }
                }
                if (_Image3FilePath.Length == 0)
                {
                    string w_PathName = Path.GetTempPath();
                    string w_FileName = this.CreateUniqueID().Substring(0, 8);
                    if (!w_PathName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        w_PathName = w_PathName + Path.DirectorySeparatorChar;
                    }
                    w_FileName = w_PathName + w_FileName + ".bmp";
                    File.WriteAllBytes(w_FileName, value);
                    if (File.Exists(w_FileName) == true)
                    {
                        _Image3FilePath = w_FileName;
                    }
                }
                value = null;

            }
        }

        /// <summary>
        /// Same temp-file logic as ImageFile1, applied to _Image4FilePath.
        /// </summary>
        public byte[] ImageFile4
        {
            set
            {
                if (_Image4FilePath.Length > 0)
                {
                    if (!File.Exists(_Image4FilePath))
                    {
                        _Image4FilePath = "";
                    }
                }
                if (_Image4FilePath.Length == 0)
                {
                    string w_PathName = Path.GetTempPath();
                    string w_FileName = this.CreateUniqueID().Substring(0, 8);
                    if (!w_PathName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        w_PathName = w_PathName + Path.DirectorySeparatorChar;
                    }
                    w_FileName = w_PathName + w_FileName + ".bmp";
                    File.WriteAllBytes(w_FileName, value);
                    if (File.Exists(w_FileName) == true)
                    {
                        _Image4FilePath = w_FileName;
                    }
                }
                value = null;

            }
        }
        /// <summary>
        /// Same temp-file logic as ImageFile1, applied to _ImageSignaturePath, which the
        /// ImageSignaturePath property exposes.
        /// </summary>
        public byte[] ImageSignature
        {
            set
            {
                if (_ImageSignaturePath.Length > 0)
                {
                    if (!File.Exists(_ImageSignaturePath))
                    {
                        _ImageSignaturePath = "";
                    }
                }
                if (_ImageSignaturePath.Length == 0)
                {
                    string w_PathName = Path.GetTempPath();
                    string w_FileName = this.CreateUniqueID().Substring(0, 8);
                    if (!w_PathName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        w_PathName = w_PathName + Path.DirectorySeparatorChar;
                    }
                    w_FileName = w_PathName + w_FileName + ".bmp";
                    File.WriteAllBytes(w_FileName, value);
                    if (File.Exists(w_FileName) == true)
                    {
                        _ImageSignaturePath = w_FileName;
                    }

                }
                value = null;

            }
        }
        // Simple Unique ID Generator
        private string CreateUniqueID()
        {
            // Guid.ToString() gives 36 characters in 8-4-4-4-12 hex groups. Uppercasing and
            // removing the four hyphens leaves 32 uppercase hex characters, which the image
            // setters cut to 8.
            return Guid.NewGuid().ToString().ToUpper().Replace("-", "");
        }

        public string ReportNumber
        {
            get
            {
                return _ReportNo;
            }
            set
            {
                _ReportNo = value;
            }
        }

        /// <summary>
        /// InfoText1 through InfoText10 are plain string holders that start as empty strings. No
        /// formatting or validation happens here.
        /// </summary>
        public string InfoText1
        {
            get
            {
                return _InfoText1;
            }
            set
            {
                _InfoText1 = value;
            }
        }
        public string InfoText2
        {
            get
            {
                return _InfoText2;
            }
            set
            {
                _InfoText2 = value;
            }
        }
        public string InfoText3
        {
            get
            {
                return _InfoText3;
            }
            set
            {
                _InfoText3 = value;
            }
        }
        public string InfoText4
        {
            get
            {
                return _InfoText4;
            }
            set
            {
                _InfoText4 = value;
            }
        }
        public string InfoText5
        {
            get
            {
                return _InfoText5;
            }
            set
            {
                _InfoText5 = value;
            }
        }
        public string InfoText6
        {
            get
            {
                return _InfoText6;
            }
            set
            {
                _InfoText6 = value;
            }
        }
        public string InfoText7
        {
            get
            {
                return _InfoText7;
            }
            set
            {
                _InfoText7 = value;
            }
        }
        public string InfoText8
        {
            get
            {
                return _InfoText8;
            }
            set
            {
                _InfoText8 = value;
            }
        }
        public string InfoText9
        {
            get
            {
                return _InfoText9;
            }
            set
            {
                _InfoText9 = value;
            }
        }
        public string InfoText10
        {
            get
            {
                return _InfoText10;
            }
            set
            {
                _InfoText10 = value;
            }
        }
        public string InfoComments
        {
            get
            {
                return _InfoComments;
            }
            set
            {
                _InfoComments = value;
            }
        }
        public string QueryPromptText
        {
            get
            {
                return _QueryPromptText;
            }
            set
            {
                _QueryPromptText = value;
            }
        }
        public string QueryResultsText
        {
            get
            {
                return _QueryResultsText;
            }
            set
            {
                _QueryResultsText = value;
            }
        }
        /// <summary>
        /// The getter and setter pass the string through unchanged. Any parsing into a color
        /// happens elsewhere.
        /// </summary>
        public string TextColor
        {
            get
            {
                return _TextColor;
            }

            set
            {
                _TextColor = value;
            }
        }
        public string BackgroundColor
        {
            get
            {
                return _BackgroundColor;
            }

            set
            {
                _BackgroundColor = value;
            }
        }

        /// <summary>
        /// Created with the report. The WaterMark property has no setter and is marked for content
        /// serialization, so its members are written and read in place rather than the object being
        /// replaced.
        /// </summary>
        WaterMark _waterMark_pm = new WaterMark();

        bool _UseTodayDate = false;

        public bool UseTodayDate
        {
            get
            {
                return _UseTodayDate;
            }
            set
            {
                _UseTodayDate = value;
            }
        }

        long _PageCount = 0;

        /// <summary>
        /// The getter reads the backing field rather than the Document property, so asking for the
        /// count never creates a Document. Before a Document exists it reports 1. Afterwards it
        /// reports the current number of pages.
        /// </summary>
        public long PageCount
        {
            get
            {
                if (_document_pm != null)
                {
                    return _document_pm.Pages.Count;
                }
                else
                {
                    return 1;
                }

            }
            set
            {
                _PageCount = value;
            }
        }

        System.Data.DataTable _lkupTbl;

        /// <summary>
        /// Write-only. The table is kept for LookupValueByKey.
        /// </summary>
        public DataTable LookupTable
        {
            set
            {

                _lkupTbl = value;
            }
        }

        /// <summary>
        /// Scans rows in order and compares column 0, cast to string, with keyValue using ordinal
        /// string equality. The first match returns that row's columnName value. With rows
        /// ("A","x") and ("B","y"), key "B" returns "y". Key "C", or no table at all, returns "-1".
        /// Both columns read must hold strings, because a DBNull or other type makes the cast
        /// throw.
        /// </summary>
        public string LookupValueByKey(string keyValue, string columnName)
        {
            if (_lkupTbl != null)
            {
                foreach (DataRow r in _lkupTbl.Rows)
                {
                    if ((string)r[0] == keyValue)
                    {
                        return (string)r[columnName];
                    }
                }

            }
            return "-1";
        }

        public string CustomFieldNames
        {
            get
            {
                return _customFlds;
            }
            set
            {
                _customFlds = value;
            }
        }

        #endregion

        #region new property for Reporting Part

        /// <summary>
        /// Read-only, fixed by the constructor.
        /// </summary>
        [Category("Design"), Description("Indicates Version of Report")]
        public string Version
        {
            get
            {
                return _Version_pm;
            }
        }

        /// <summary>
        /// Records which language Script is written in. The default is C#.
        /// </summary>
        [Category("Design"), Description("Indicates Script Language Used by End-User-Designer Based Reports.")]
        public ScriptLanguage ScriptLanguage
        {
            get
            {
                return _Lang_pm;
            }
            set
            {
                _Lang_pm = value;
            }
        }

        /// <summary>
        /// Null until assigned. The property hands out and stores the array itself, so changes to
        /// its elements are seen by the report.
        /// </summary>
        string[] _scriptRefAssemblies_pm;
        [Category("Design"), Description("Indicates Script Referenced Assemblies Used by End-User-Designer Based Reports.")]
        [Editor(typeof(DataReports.UITypeEditorList), typeof(System.Drawing.Design.UITypeEditor))]
        public string[] ScriptRefAssemblies
        {
            get
            {
                return _scriptRefAssemblies_pm;
            }
            set
            {
                _scriptRefAssemblies_pm = value;
            }
        }

        string[] _scriptRefNameSpaces_pm;
        [Category("Design"), Description("Indicates Script Referenced NameSpaces Used by End-User-Designer Based Reports.")]
        [Editor(typeof(DataReports.UITypeEditorList), typeof(System.Drawing.Design.UITypeEditor))]
        public string[] ScriptRefNameSpaces
        {
            get
            {
                return _scriptRefNameSpaces_pm;
            }
            set
            {
                _scriptRefNameSpaces_pm = value;
            }
        }

        private bool _showGrid_pm;
        [Category("Design"), Description("Indicates whether to Draw Grid at Design Time."), DefaultValue(true)]
        public bool ShowGrid
        {
            get
            {
                return _showGrid_pm;
            }
            set
            {
                _showGrid_pm = value;
            }
        }

        private bool _showMargin_pm;
        /// <summary>
        /// Hidden from the property grid and from IntelliSense, but still readable and writable
        /// from code.
        /// </summary>
        [Category("Design"), Description("Indicates whether to Draw Margins at Design Time."), DefaultValue(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShowMargin
        {
            get
            {
                return _showMargin_pm;
            }
            set
            {
                _showMargin_pm = value;
            }
        }

        private ReportUnits _rptUnits_pm;
        [Category("Design"), Description("Specifies units of measurement used.")]
        public ReportUnits ReportUnits
        {
            get
            {
                return _rptUnits_pm;
            }
            set
            {
                _rptUnits_pm = value;
            }
        }
        /// <summary>
        /// By the designer's ShouldSerialize convention, the units are persisted only when they
        /// differ from Inch, the constructor default.
        /// </summary>
        public Boolean ShouldSerializeReportUnits()
        {
            return (ReportUnits!= ReportUnits.Inch);
        }

        /// <summary>
        /// Script source text for end-user-designed reports, kept hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public String Script
        {
            get
            {
                return this._Script_pm;
            }
            set
            {
                this._Script_pm = value;
            }
        }

        #endregion

        #region new property for bookmark
        [Browsable(false)]
        public List<Bookmark> BookmarkTemplates
        {
            // Returns the internal list itself, so callers add and remove templates directly on
            // the report's state.
            get { return bookmarkTemplates; }
        }

        [Browsable(false)]
        public string BookmarkTitle
        {
            get { return bookmarkTitle; }
            set { bookmarkTitle = value; }
        }
        #endregion



        /// <summary>
        /// Derived entirely from the page settings at read time. Assignments are discarded, and the
        /// property is hidden from designer serialization.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public float ReportWidth
        {
            get
            {
                return pagesetting_zm.GetReportWidth();
            }
            set
            {
            }
        }

        /// <summary>
        /// A plain flag. Nothing in this class sets it except this setter.
        /// </summary>
        [Browsable(false)]
        public bool IsDirty
        {
            get
            {
                return _IsDirty_pm;
            }

            set
            {
                _IsDirty_pm = value;
            }
        }

        [Category("Appearance"), Description("Indicates whether report layout is right to left."), DefaultValue(false)]
        public bool RightToLeftLayout
        {
            get
            {
                return _rightToLeftLayout_pm;
            }
            set
            {
                _rightToLeftLayout_pm = value;
            }
        }

        /// <summary>
        /// Stored in pagesetting_zm, not on the report. Replacing PageSetting therefore also
        /// changes what Margins returns.
        /// </summary>
        [Category("PageSettings"), Description("Get or Set the Margins of the Report.")]
        public Margins Margins
        {
            get
            {
                return pagesetting_zm.Margins;
            }
            set
            {
                pagesetting_zm.Margins = value;
            }
        }

        public Boolean ShouldSerializeMargins()
        {
            // Margins are persisted only when some side differs from 1. For example, Top 1, Right
            // 1, Bottom 0.5, Left 1 gives true because Bottom differs.
            return Margins.Top!=1 || Margins.Right != 1 || Margins.Bottom != 1 || Margins.Left != 1;
        }

        [Category("PageSettings"), Description("Get or Set the Orientation of the Report.")]
        public PageOrientation Orientation
        {
            get
            {
                return pagesetting_zm.Orientation;
            }
            set
            {
                pagesetting_zm.Orientation = value;
            }
        }
        public Boolean ShouldSerializeOrientation()
        {
            // Portrait orientation is not persisted. Any other orientation is.
            return Orientation != PageOrientation.Portrait;
        }

        [Category("PageSettings"), Description(""), TypeConverter(typeof(DataReports.TypeConverterPaperSize_zm))]
        public float PaperHeight
        {
            get
            {
                return pagesetting_zm.PaperHeight;
            }
            set
            {
                pagesetting_zm.PaperHeight = value;
            }
        }

        /// <summary>
        /// Height and width are persisted only for PaperKind.Custom. For any other kind they are
        /// not written.
        /// </summary>
        public Boolean ShouldSerializePaperHeight()
        {
            return (pagesetting_zm.PaperKind == System.Drawing.Printing.PaperKind.Custom);
        }

        [Category("PageSettings"), Description(""), TypeConverter(typeof(DataReports.TypeConverterPaperSize_zm))]
        public float PaperWidth
        {
            get
            {
                return pagesetting_zm.PaperWidth;
            }
            set
            {
                pagesetting_zm.PaperWidth = value;
            }
        }

        public Boolean ShouldSerializePaperWidth()
        {
            return (pagesetting_zm.PaperKind == System.Drawing.Printing.PaperKind.Custom);
        }

        /// <summary>
        /// RefreshProperties.All makes the property grid re-read every property after a change.
        /// This lets PaperWidth and PaperHeight show the values that go with the new kind.
        /// </summary>
        [Category("PageSettings"), Description(""), RefreshProperties(RefreshProperties.All)]
        public System.Drawing.Printing.PaperKind PaperKind
        {
            get
            {
                return pagesetting_zm.PaperKind;
            }
            set
            {
                // The value is assigned only when it differs. Setting the current kind again
                // leaves the PageSettings object untouched.
                if (pagesetting_zm.PaperKind != value)
                {
                    pagesetting_zm.PaperKind = value;
                }
            }
        }

        public Boolean ShouldSerializePaperKind()
        {
            // A4 is not persisted. Any other paper kind is.
            return pagesetting_zm.PaperKind != System.Drawing.Printing.PaperKind.A4;
        }

        [Category("PageSettings"), Description("Indicates whether to use RollPaper for report."), DefaultValue(false)]
        public bool UseRollPaper
        {
            get
            {
                return _useRollPaper_pm;
            }
            set
            {
                _useRollPaper_pm = value;
            }
        }
        /// <summary>
        /// The custom accessors keep handlers in the dataSourceChanged field so that the
        /// DataAdapter and DataSource setters can raise it. Delegate.Remove yields null once the
        /// last handler is gone, which is why those setters null-check before invoking.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public event System.EventHandler DataSourceChanged_zm
        {
            add
            {
                dataSourceChanged = (System.EventHandler)Delegate.Combine(dataSourceChanged, value);
            }
            remove
            {
                dataSourceChanged = (System.EventHandler)Delegate.Remove(dataSourceChanged, value);
            }
        }

        /// <summary>
        /// The backing delegates are internal, so code elsewhere in this assembly can test them.
        /// They are raised only through the Call* methods below.
        /// </summary>
        internal System.EventHandler reportStart;
        [Category("Events"), Description("")]
        public event System.EventHandler ReportStart
        {
            add
            {
                reportStart = (System.EventHandler)Delegate.Combine(reportStart, value);
            }
            remove
            {
                reportStart = (System.EventHandler)Delegate.Remove(reportStart, value);
            }
        }
        internal System.EventHandler dataInitialize;
        [Category("Events"), Description("")]
        public event System.EventHandler DataInitialize
        {
            add
            {
                dataInitialize = (System.EventHandler)Delegate.Combine(dataInitialize, value);
            }
            remove
            {
                dataInitialize = (System.EventHandler)Delegate.Remove(dataInitialize, value);
            }
        }
        internal System.EventHandler dataFetch;
        [Category("Events"), Description("")]
        public event System.EventHandler DataFetch
        {
            add
            {
                dataFetch = (System.EventHandler)Delegate.Combine(dataFetch, value);
            }
            remove
            {
                dataFetch = (System.EventHandler)Delegate.Remove(dataFetch, value);
            }
        }
        internal System.EventHandler noData;
        [Category("Events"), Description("")]
        public event System.EventHandler NoData
        {
            add
            {
                noData = (System.EventHandler)Delegate.Combine(noData, value);
            }
            remove
            {
                noData = (System.EventHandler)Delegate.Remove(noData, value);
            }
        }
        internal System.EventHandler reportEnd;
        [Category("Events"), Description("")]
        public event System.EventHandler ReportEnd
        {
            add
            {
                reportEnd = (System.EventHandler)Delegate.Combine(reportEnd, value);
            }
            remove
            {
                reportEnd = (System.EventHandler)Delegate.Remove(reportEnd, value);
            }
        }
        /// <summary>
        /// PageInitialize uses its own handler type so that handlers receive a PageInitializeArgs
        /// instead of EventArgs.
        /// </summary>
        internal PageInitializeHandler pageInitialize;
        [Category("Events"), Description("")]
        public event PageInitializeHandler PageInitialize
        {
            add
            {
                pageInitialize = (PageInitializeHandler)Delegate.Combine(pageInitialize, value);
            }
            remove
            {
                pageInitialize = (PageInitializeHandler)Delegate.Remove(pageInitialize, value);
            }
        }


        /// <summary>
        /// Raised by the DataAdapter and DataSource setters with the new value, possibly null, as
        /// the sender.
        /// </summary>
        internal System.EventHandler dataSourceChanged;



        string _Script_pm;
        ScriptLanguage _Lang_pm;

        System.Data.Common.DataAdapter _dataadapter_pm;
        object _datasource_pm;
        FieldsCollection _Fields_pm;
        bool _EOF_pm;
        /// <summary>
        /// Created on first access to the Document property. PageCount reads this field directly,
        /// so it sees null until then.
        /// </summary>
        Document _document_pm;
        /// <summary>
        /// Guards Generate so the document is built once. The LoadLayout and SaveLayout overloads
        /// reset it to false.
        /// </summary>
        bool _generated_pm;
        /// <summary>
        /// Null until assigned through the internal DataManager property. While null,
        /// GetCurrentDBValue returns DBNull.
        /// </summary>
        DataManager _dataManager_pm;
        object _tag_pm;

        /// <summary>
        /// Shared by Margins, Orientation, the paper properties and ReportWidth. It is protected,
        /// so subclasses reach the same object.
        /// </summary>
        protected PageSettings pagesetting_zm;
        string _clientDirectory_pm;

        bool _rightToLeftLayout_pm;
        bool _useRollPaper_pm;

        internal FieldsCollection boundFields;

        internal string bookmarkTitle;
        internal List<Bookmark> bookmarkTemplates;
        /// <summary>
        /// Starts false in the constructor. Only code with internal access can change it.
        /// </summary>
        internal bool bookmarkIntialized;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool EOF
        {
            get
            {
                return _EOF_pm;
            }
            set
            {
                _EOF_pm = value;
            }
        }

        /// <summary>
        /// Starts at 0 from the constructor and is stored without any range check.
        /// </summary>
        [Browsable(false)]
        public long MaxPages
        {
            get
            {
                return _MaxPages_pm;
            }
            set
            {
                _MaxPages_pm = value;
            }
        }

        /// <summary>
        /// Exposes the PageSettings object itself. Assigning a new one redirects every page-setting
        /// property at once.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public PageSettings PageSetting
        {
            get
            {
                return pagesetting_zm;
            }
            set
            {
                pagesetting_zm = value;
            }
        }

        obtaDexReport _ParentReport_pm;

        [Browsable(false)]
        public obtaDexReport ParentReport
        {
            get
            {
                return _ParentReport_pm;
            }
            set
            {
                _ParentReport_pm = value;
            }
        }

        SectionCollection _Sections_pm;

        /// <summary>
        /// Created on first access if missing. Content serialization tells the designer to write
        /// the collection's items rather than replace the collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
        public SectionCollection Sections
        {
            get
            {
                if (_Sections_pm == null)
                {
                    _Sections_pm = new SectionCollection();
                }
                return _Sections_pm;
            }
        }

        CrossSectionControlCollection _CrossSectionControls_pm;

        /// <summary>
        /// Lazily created on first access, like Sections.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
        public CrossSectionControlCollection CrossSectionControls
        {
            get
            {
                if (_CrossSectionControls_pm == null)
                {
                    _CrossSectionControls_pm = new CrossSectionControlCollection();
                }
                return _CrossSectionControls_pm;
            }
        }

        /// <summary>
        /// Read-only reference to the collection created in the constructor. Callers change its
        /// contents, not the collection itself.
        /// </summary>
        [Browsable(false)]
        public FieldsCollection Fields
        {
            get
            {
                return _Fields_pm;
            }
        }

        [Category("Data"), Description("")]
        public System.Data.Common.DataAdapter DataAdapter
        {
            get
            {
                return _dataadapter_pm;
            }
            set
            {
                // The comparison is by reference. Assigning the same adapter again raises nothing,
                // while clearing it to null raises the event with a null sender.
                if (_dataadapter_pm != value)
                {
                    _dataadapter_pm = value;
                    if (dataSourceChanged != null)
                    {
                        dataSourceChanged(_dataadapter_pm, System.EventArgs.Empty);
                    }
                }
            }
        }

        [Category("Data"), Description(""), TypeConverter(typeof(DataReports.TypeConverterDataSource_zm))]
        public object DataSource
        {
            get
            {
                return _datasource_pm;
            }
            set
            {
                // != on object compares references. Two separately boxed equal values, such as two
                // boxed 5s, count as a change and raise the event.
                if (_datasource_pm != value)
                {
                    _datasource_pm = value;
                    if (dataSourceChanged != null)
                    {
                        dataSourceChanged(_datasource_pm, System.EventArgs.Empty);
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Document Document
        {
            get
            {
                // Created on first access and given this report as its owner. The same instance is
                // reused after that.
                if ((_document_pm == null))
                {
                    _document_pm = new Document(this);
                }
                return _document_pm;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Tag
        {
            get
            {
                return _tag_pm;
            }
            set
            {
                _tag_pm = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string ClientDirectory
        {
            get
            {
                return _clientDirectory_pm;
            }
            set
            {
                _clientDirectory_pm = value;
            }
        }


        /// <summary>
        /// Internal, so only this assembly attaches the data manager that the GetCurrentDBValue
        /// overloads read from.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal DataManager DataManager
        {
            get
            {
                return _dataManager_pm;
            }
            set
            {
                _dataManager_pm = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Appearance"), Description("")]
        public WaterMark WaterMark
        {
            get
            {
                return _waterMark_pm;
            }
        }

        /// <summary>
        /// Calls Document.Generate only when not already generated. Repeated calls do nothing until
        /// a LoadLayout or SaveLayout clears the flag. If Document.Generate throws, the flag stays
        /// false and the next call tries again.
        /// </summary>
        public void Generate()
        {
            if (!_generated_pm)
            {
                Document.Generate();
                _generated_pm = true;
            }
        }

        /// <summary>
        /// Looks up by column name. Without a data manager it returns DBNull.Value instead of
        /// throwing.
        /// </summary>
        public object GetCurrentDBValue(string columnname)
        {
            if (_dataManager_pm != null)
            {
                return _dataManager_pm.GetCurrentDBValue(columnname);
            }
            else
            {
                return System.DBNull.Value;
            }
        }

        /// <summary>
        /// Same lookup as above, by column position.
        /// </summary>
        public object GetCurrentDBValue(int columnindex)
        {
            if (_dataManager_pm != null)
            {
                return _dataManager_pm.GetCurrentDBValue(columnindex);
            }
            else
            {
                return System.DBNull.Value;
            }
        }

        #region Report Layout Load/Save Code
        public void LoadLayout(Type type, string Resource)
        {
            // Reads an embedded resource from the assembly that defines type.
            // GetManifestResourceStream returns null when no resource has that name.
            Stream stream = System.Reflection.Assembly.GetAssembly(type).GetManifestResourceStream(Resource);
            // Only this overload starts from a new empty SectionCollection before deserializing.
            // It also passes a null password, where the other overloads pass a string.
            _Sections_pm = new SectionCollection();
            XmlSerialize.DeSerialize(stream, this, null);
            _generated_pm = false;
        }

        public void LoadLayout(string fileName)
        {
            // Delegates with an empty password.
            LoadLayout(fileName, string.Empty);
        }

        public void LoadLayout(string fileName, string password)
        {
            XmlSerialize.DeSerialize(fileName, this, password);
            _generated_pm = false;
        }

        /// <summary>
        /// ref is only passed through to the overload that takes a password.
        /// </summary>
        public void LoadLayout(ref Stream stream)
        {
            LoadLayout(ref stream, string.Empty);
        }

        public void LoadLayout(ref Stream stream, string password)
        {
            XmlSerialize.DeSerialize(stream, this, password);
            _generated_pm = false;
        }

        /// <summary>
        /// The designer-host overloads hand the host to the deserializer along with the password,
        /// which defaults to empty.
        /// </summary>
        public void LoadLayout(string fileName, IDesignerHost host)
        {
            LoadLayout(fileName, host, string.Empty);
        }

        public void LoadLayout(string fileName, IDesignerHost host, string password)
        {
            XmlSerialize.DeSerialize(fileName, this, host, password);
            _generated_pm = false;
        }

        public void LoadLayout(ref Stream stream, IDesignerHost host)
        {
            LoadLayout(ref stream, host, string.Empty);
        }

        public void LoadLayout(ref Stream stream, IDesignerHost host, string password)
        {
            XmlSerialize.DeSerialize(stream, this, host, password);
            _generated_pm = false;
        }
        /// <summary>
        /// Saving also clears the generated flag, so the next Generate call rebuilds the document.
        /// </summary>
        public void SaveLayout(ref Stream stream)
        {
            SaveLayout(ref stream, string.Empty);
        }

        public void SaveLayout(ref Stream stream, string password)
        {
            XmlSerialize.Serialize(ref stream, this, password);
            _generated_pm = false;
        }

        public void SaveLayout(string fileName)
        {
            SaveLayout(fileName, string.Empty);
        }

        public void SaveLayout(string fileName, string password)
        {
            XmlSerialize.Serialize(fileName, this, password);
            _generated_pm = false;
        }
        #endregion

        #region Call Event Functions for Internal Events
        /// <summary>
        /// Each Call* method invokes its handlers synchronously with this report as sender. It
        /// returns true only when at least one handler was attached. Exceptions from handlers
        /// propagate to the caller.
        /// </summary>
        internal bool CallReportStart()
        {
            if (reportStart != null)
            {
                reportStart(this, System.EventArgs.Empty);
                return true;
            }
            else
            {
                return false;
            }
        }

        internal bool CallDataInitialize()
        {
            if (dataInitialize != null)
            {
                dataInitialize(this, System.EventArgs.Empty);
                return true;
            }
            else
            {
                return false;
            }
        }

        internal bool CallDataFetch()
        {
            if (dataFetch != null)
            {
                dataFetch(this, System.EventArgs.Empty);
                return true;
            }
            else
            {
                return false;
            }
        }

        internal bool CallNoData()
        {
            if (noData != null)
            {
                noData(this, System.EventArgs.Empty);
                return true;
            }
            else
            {
                return false;
            }
        }

        internal bool CallReportEnd()
        {
            if (reportEnd != null)
            {
                reportEnd(this, System.EventArgs.Empty);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The same renderArgs instance is passed to every attached handler in turn.
        /// </summary>
        internal bool CallPageInitialize(PageInitializeArgs renderArgs)
        {
            if (pageInitialize != null)
            {
                pageInitialize(this, renderArgs);
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Implementation of ISupportIntialize
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
        #endregion
    }
    #endregion

    #region Footer Class
    /// <summary>
    /// A section whose type is set to GroupFooter by both constructors. The toolbox filter Prevent
    /// keeps it out of toolboxes that use the DataReports filter.
    /// </summary>
    [ToolboxItem(false)]
    [ToolboxItemFilter("DataReports", ToolboxItemFilterType.Prevent)]
    public class GroupFooter : Section
    {
        public GroupFooter()
            : base()
        {
            _Type_zm = SectionType.GroupFooter;
        }

        /// <summary>
        /// The base constructor still runs implicitly. This overload then sets the name and type
        /// directly.
        /// </summary>
        public GroupFooter(string name)
        {
            _Name_zm = name;
            _Type_zm = SectionType.GroupFooter;
        }

        /// <summary>
        /// The XmlSerializeAttribute_zm visibility marks this property for the layout serializer,
        /// in addition to the designer attributes.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether the section should be printed on a single page"), DefaultValue(false)]
        public bool KeepTogether
        {
            get
            {
                return this._KeepTogether_zm;
            }
            set
            {
                this._KeepTogether_zm = value;
            }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether a new page should be inserted before and/or after printing the section")]
        public NewPage NewPage
        {
            get
            {
                return this._NewPage_zm;
            }
            set
            {
                this._NewPage_zm = value;
            }
        }
        /// <summary>
        /// The page-break setting is persisted only when it is not NewPage.None.
        /// </summary>
        public Boolean ShouldSerializeNewPage()
        {
            return NewPage != NewPage.None;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [Category("Appearance"), Description("Determines whether the section should be printed at the bottom of the page immediately before any page footer section"), DefaultValue(false)]
        public bool PrintAtBottom
        {
            get
            {
                return this._PrintAtBottom_zm;
            }
            set
            {
                this._PrintAtBottom_zm = value;
            }
        }
    }
    #endregion
}
