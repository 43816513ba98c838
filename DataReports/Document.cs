using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace DataReports
{	
	public class Document
	{
		#region Private Fields
        private string _Name_pm;
		private float _mLeft_pm; 
		private float _mRight_pm;
		private float _mTop_pm;
		private float _mBottom_pm;
		private float _PRTop_pm;
		private float _PRBottom_pm;
		private float _PRHeight_pm;
		private float _PRWidth_pm;
		private float _ReportWidth_pm;

        private Graphics g;

        private DocHelper _docHelper_pm;
        internal SectionCollection Sections;
       
        internal bool IsPageBreakDetail;
        internal bool IsPageBreakGroup;

        internal mainPageRows mPageRows;
        internal mainPageRow mPageHeader;
        internal mainPageRow mPageFooter;
        internal mainPageRow mReportHeader;
        internal mainPageRow mReportFooter;
       
        internal GroupField[] GroupFields;

        internal bool isGroupRepeatAllPage;
        internal GroupRepeatList groupRepeatList;
        internal PageInitializeArgs pageInitializeArgs;

        private obtaDexReport _Report_pm;
        private PagesCollection _Pages_pm;

        private bool _IsFetched_pm = false;
        private int _cRowIndex_pm;
        private DataManager _dataManager_pm;
        private ScriptEngine _sEngine_pm;

        /// <summary>
        /// The minimum content height, in inches, left below repeated group headers.
        /// </summary>
        private float minCutHeight = 0.4f;// inch

        private SectionContext sc = new SectionContext();

        /// <summary>
        /// This is the page where the last added row ended up. It is used as a group's start page.
        /// </summary>
        private int _AddRowPageIndex_pm = 0;

        /// <summary>
        /// This is the first page index that gets a page header.
        /// </summary>
        private int _startIdxPH_pm;
        private bool _IsSetFmSR_pm;
        
        private PrintDocumentEx _printDocEx_pm;
        public static string ApplicationBinDirectory;
		#endregion

        #region Constructors
        public Document(obtaDexReport report_pm)
        {
            GroupFields = null;

            Sections = new SectionCollection();
            _Pages_pm = new PagesCollection();
            _sEngine_pm = new ScriptEngine();

            _Report_pm = report_pm;
            _printDocEx_pm = new PrintDocumentEx(this);
          
            isGroupRepeatAllPage = false;

            groupRepeatList = new GroupRepeatList();

            SetBookmarkTemplate_pm();
        }

        private void SetBookmarkTemplate_pm()
        {
            if (_Report_pm == null || _Report_pm.bookmarkIntialized)
                return;
            int level = 0;
            foreach (Bookmark template_pm in _Report_pm.BookmarkTemplates)
            {
                // The level is the template's position in BookmarkTemplates and sets its nesting
                // depth.
                template_pm.level = level;
                level++;

                obtaDexControl control_pm = template_pm.Target;
                if (control_pm != null)
                {
                    if (control_pm.bookmarks == null)
                    {
                        control_pm.bookmarks = new List<Bookmark>();
                    }

                    control_pm.bookmarks.Add(template_pm);
                }
            }

            // Sections that hold bookmarked controls, directly or inside subreports, are flagged
            // so that SetBookmarkRow_pm does not skip them.
            SetHasBookmarkFlag_pm(_Report_pm);
        }

        private bool SetHasBookmarkFlag_pm(obtaDexReport rpt)
        {
            bool hasBookmark_pm = false;
            if (rpt == null)
                return hasBookmark_pm;

            int count_pm = rpt.Sections.Count;
            for (int i = 0; i < count_pm; i++)
            {
                Section section_pm = rpt.Sections[i];
                int count1_pm = section_pm.Controls.Count;
                for (int j = 0; j < count1_pm; j++)
                {
                    obtaDexControl control_pm = section_pm.Controls[j];
                    if (control_pm.bookmarks != null)
                    {
                        hasBookmark_pm = true;
                        section_pm.hasBookmark = true;
                    }
                    // A subreport's nested controls mark the section that contains the subreport.
                    if (control_pm.Type == ControlType.SubReport && SetHasBookmarkFlag_pm(((obtaDexSubReport)control_pm).Report))
                    {
                        hasBookmark_pm = true;
                        section_pm.hasBookmark = true;
                    }
                }
            }

            return hasBookmark_pm;
        }

        internal BookmarkNode bookmarkNode;
        private BookmarkNode[] _curBookmarkNodes_pm;
        private int _bookmarkNodeIdx_pm;

        public void SetBookmark()
        {
            // The tree is built once. Later calls keep the first result.
            if (bookmarkNode != null)
                return;

            if (_Report_pm == null || _Report_pm.bookmarkTemplates == null 
                || _Report_pm.bookmarkTemplates.Count == 0)
                return;

            bookmarkNode = new BookmarkNode(0, _Report_pm.bookmarkTitle, 1, new RectangleF(1, 1, 1, 1), null);

            float top_pm = 0;
            float left_pm = _mLeft_pm * 96;

            // Nodes are kept for every level but the last; for example, 3 templates give an array
            // of 2. With a single template, nothing nests, so the array is null.
            this._curBookmarkNodes_pm = _Report_pm.bookmarkTemplates.Count == 1 ? null : new BookmarkNode[_Report_pm.bookmarkTemplates.Count - 1];
            _bookmarkNodeIdx_pm = 0;

            for (int p = 0; p < this._Pages_pm.Count; ++p) 
            {
                // Page numbers in bookmark nodes are 1-based.
                Page pageData = this._Pages_pm.GetPage(p);
                if (pageData.PageHeaderRow != null)
                {
                    SetBookmarkRow_pm(p + 1, pageData.PageHeaderRow, top_pm, left_pm, false);
                }
                foreach (PageRow row_pm in pageData.PageRows)
                {
                    SetBookmarkRow_pm(p + 1, row_pm, top_pm, left_pm, false);
                }
                if (pageData.PageFooterRow != null)
                {
                    SetBookmarkRow_pm(p + 1, pageData.PageFooterRow, top_pm, left_pm, false);
                }
            }
        }

        private void SetBookmarkRow_pm(int pageIndex, PageRow pagerow_pm, float top_pm, float left_pm, bool scaleXY_pm)
        {
            float scaleDpi_pm = obtaDexGraphics_zm.GetScaleDpi();
            RectangleF rectF_pm;

            Section s_pm = pagerow_pm.Info.S;
            // Hidden rows and sections without bookmarks add no nodes.
            if (!pagerow_pm.Visible || !s_pm.hasBookmark)
                return;

            List<Bookmark> bookmarks_pm = null;
            if (pagerow_pm.CrossSectionFields != null
                && 0 < pagerow_pm.CrossSectionFields.Count)
            {
                CrossSectionField csField = null;
                foreach (PageField pField in pagerow_pm.CrossSectionFields)
                {
                    bookmarks_pm = pField.control.bookmarks;
                    if (pField.visible && bookmarks_pm != null)
                    {
                        csField = pField as CrossSectionField;
                        float height = csField.Height;
                        CrossSectionVertex_zm v_pm = csField.Info.Vertex;
                        // Cross-section parts anchored at the bottom, or not anchored, reach from
                        // their Y to the bottom of this row.
                        if (v_pm == CrossSectionVertex_zm.Bottom || v_pm == CrossSectionVertex_zm.None)
                        {
                            height = pagerow_pm.Height - csField.Y;
                        }
                        rectF_pm = new RectangleF(
                            left_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + csField.X * 96 * scaleDpi_pm,
                            top_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + (pagerow_pm.Top + csField.Y) * 96 * scaleDpi_pm,
                            csField.Width * 96 * scaleDpi_pm,
                            height * 96 * scaleDpi_pm);
                        AddBookmarkNode_pm(ref bookmarks_pm, pageIndex, csField.Value, rectF_pm);
                    }
                }
            }
            foreach (PageField pField in pagerow_pm.PFields)
            {
                if (!pField.visible)
                    continue;
                bookmarks_pm = pField.control.bookmarks;
                if (pField.Type == ControlType.SubReport)
                {
                    PageSRField sRField_pm = (PageSRField)pField;
                    obtaDexSubReport subReport_pm = sRField_pm.FieldSR.SR;
                    rectF_pm = new RectangleF(
                        left_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + sRField_pm.X * 96 * scaleDpi_pm,
                        top_pm * (scaleXY_pm ? scaleDpi_pm : 1) + (pagerow_pm.Top + sRField_pm.Y) * 96 * scaleDpi_pm,
                        subReport_pm.Width * 96 * scaleDpi_pm,
                        sRField_pm.Height * 96 * scaleDpi_pm);
                    if (bookmarks_pm != null)
                    {
                        AddBookmarkNode_pm(ref bookmarks_pm, pageIndex, pField.Value, rectF_pm);
                    }
                    foreach (PageRow row_pm in sRField_pm.pageRows)
                    {
                        // Subreport rows are placed relative to the subreport's rectangle, which
                        // is already scaled, so scaleXY is false.
                        SetBookmarkRow_pm(pageIndex, row_pm, rectF_pm.Top, rectF_pm.Left, false);
                    }
                    continue;
                }
                if (bookmarks_pm == null)
                    continue;
                rectF_pm = new RectangleF(
                    left_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + pField.X * 96 * scaleDpi_pm,
                    top_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + (pagerow_pm.Top + pField.Y) * 96 * scaleDpi_pm,
                    pField.Width * 96 * scaleDpi_pm,
                    pField.Height * 96 * scaleDpi_pm);
                AddBookmarkNode_pm(ref bookmarks_pm, pageIndex, pField.Value, rectF_pm);
            }
        }

        private void AddBookmarkNode_pm(ref List<Bookmark> bookmarks, int pageIndex, object value, RectangleF bound)
        {
            BookmarkNode subNode = null;
            BookmarkNode node_pm = null;
            // A bookmark at level L hangs under the current node at level L - 1. Any missing
            // ancestors are created with the template text, pointing at this page with an empty
            // bound.
            foreach (Bookmark bm_pm in bookmarks)
            {
                node_pm = null;
                subNode = null;
                if (_curBookmarkNodes_pm != null)
                {
                    int length_pm = (bm_pm.level < _curBookmarkNodes_pm.Length) ?
                        bm_pm.level : bm_pm.level;
                    for (int i = 0; i < length_pm; i++)
                    {
                        subNode = _curBookmarkNodes_pm[i];
                        if (subNode != null)
                        {
                            node_pm = subNode;
                            continue;
                        }

                        Bookmark template_pm = _Report_pm.BookmarkTemplates[i];
                        subNode = new BookmarkNode(this._bookmarkNodeIdx_pm++, template_pm.Text, pageIndex, RectangleF.Empty, template_pm);

                        _curBookmarkNodes_pm[i] = subNode;

                        if (node_pm == null)
                        {
                            bookmarkNode.Nodes.Add(subNode);
                        }
                        else
                        {
                            node_pm.Nodes.Add(subNode);
                        }

                        node_pm = subNode;
                    }
                }

                subNode = new BookmarkNode(this._bookmarkNodeIdx_pm++, value != null ? value.ToString() : string.Empty, pageIndex, bound, bm_pm);
                if (node_pm != null)
                {
                    node_pm.Nodes.Add(subNode);
                }
                else
                {
                    bookmarkNode.Nodes.Add(subNode);
                }

                // The new node becomes current for its level. Every deeper level is cleared, so
                // the next deeper bookmark gets fresh parents.
                if (_curBookmarkNodes_pm != null)
                {
                    if (bm_pm.level < _curBookmarkNodes_pm.Length)
                    {
                        _curBookmarkNodes_pm[bm_pm.level] = subNode;
                    }
                    int length1_pm = _curBookmarkNodes_pm.Length;
                    for (int j = bm_pm.level + 1; j < length1_pm; j++)
                    {
                        _curBookmarkNodes_pm[j] = null;
                    }
                }
            }
        }

        #endregion
	
        #region Public Properties
        public float TopMargin
        {
            get { return _Report_pm.PageSetting.Margins.Top; }
        }

        public float BottomMargin
        {
            get { return _Report_pm.PageSetting.Margins.Bottom; }
        }

        public float LeftMargin
        {
            get { return _Report_pm.PageSetting.Margins.Left; }
        }

        public float RightMargin
        {
            get { return _Report_pm.PageSetting.Margins.Right; }
        }

        public float ReportWidth
        {
            get { return _ReportWidth_pm; }
        }

        public PagesCollection Pages
        {
            get {return _Pages_pm; }
        }

        public RectangleF PrintBound
        {
            get { return _printDocEx_pm.PrintBound; }
        }

        public float PageWidth
        {
            // The paper size is held in hundredths of an inch; for example, 850 gives 8.5.
            get { return _printDocEx_pm.PaperWidth / 100F; }
        }

        public float PageHeight
        {
            get { return _printDocEx_pm.PaperHeight / 100F; }
        }

        public long MaxPages
        {
            get { return _Report_pm.MaxPages; }
        }

        public Graphics Graphics
        {
            get { return g; }
            set { g = value; }
        }
		
        internal string Name
        {
            get { return _Name_pm; }
            set { _Name_pm = value; }
        }

        internal FieldsCollection Fields
        {
            get { return _dataManager_pm.Fields; }
        }

        public obtaDexReport Report
        {
            get { return _Report_pm; }
        }

        public PrinterSettings PrinterSettings
        {
            get
            {
                // The printer is set up before its settings are returned.
                _printDocEx_pm.SetPrinter(false);

                return _printDocEx_pm.PrinterSettings;
            }
        }

        public BookmarkNode BookmarkNode
        {
            get
            {
                return bookmarkNode;
            }
        }

        #endregion

        #region Generate 

        #region Script
        private void CompileScript_pm()
        {
            // Dispose previous script
            _sEngine_pm.Dispose();

            _sEngine_pm.Source = _Report_pm.Script;
            _sEngine_pm.ScriptRefAssemblies = _Report_pm.ScriptRefAssemblies;
            _sEngine_pm.ScriptRefNameSpaces = _Report_pm.ScriptRefNameSpaces;

            if (!_sEngine_pm.IsValid())
                return;

            _sEngine_pm.Language = _Report_pm.ScriptLanguage;
            _sEngine_pm.Compile(true);
        }

        private void ReportInitilaize_pm()
        {
            Sections = _Report_pm.Sections;

            CompileScript_pm();

            // The script handler is invoked only when CallReportStart returns false and the engine
            // is new. The same pattern is used for every section event below.
            if (!_Report_pm.CallReportStart() && _sEngine_pm.IsNew)
            {
                object[] param_pm = new object[] { _Report_pm, EventArgs.Empty };
                _sEngine_pm.Invoke("Report", Methods.Start, param_pm);
            }

            DataManager.SetNew(_Report_pm, _sEngine_pm);
            _dataManager_pm = _Report_pm.DataManager;
        }
        #endregion

        #region Main Methods
        internal void Generate()
        {
            this._Pages_pm.Clear();
            // A second run starts from the first record again.
            _IsFetched_pm = false;
            _cRowIndex_pm = 0;

            ReportInitilaize_pm();

            int i_sections_pm = 0;
            // Sections are numbered in report order.
            foreach(Section s in Report.Sections)
            {
                s.index_zm = i_sections_pm++;
            }

            if (this.g == null)
            {
                this.g = Helper.CreateGraphics();
            }
            // Layout is measured in inches. The caller's unit is restored once generation ends.
            GraphicsUnit origUnit = g.PageUnit;
            g.PageUnit = GraphicsUnit.Inch;

            _printDocEx_pm.SetPageSettings();

            if (_dataManager_pm != null)
            {
                _dataManager_pm.Initialize();
                Generate_pm(PrintBound);
            }

            // A report with no pages gets one blank page, so printing and the page range always
            // have at least page 1.
            if (this._Pages_pm.MaxPages == 0)
            {
                AddDefaultPage_pm();

                _Report_pm.MaxPages = _Pages_pm.MaxPages;
            }

            _printDocEx_pm.PrinterSettings.MaximumPage = (int)_Report_pm.MaxPages;

            _printDocEx_pm.PrinterSettings.MinimumPage = 1;
            _printDocEx_pm.PrinterSettings.FromPage = 1;
            _printDocEx_pm.PrinterSettings.ToPage = (int)_Report_pm.MaxPages;

            g.PageUnit = origUnit;

            if (!_Report_pm.CallReportEnd() && _sEngine_pm.IsNew)
            {
                object[] param_pm = new object[] { _Report_pm, EventArgs.Empty };
                _sEngine_pm.Invoke("Report", Methods.End, param_pm);
            }

            // The Graphics is disposed here, including one created by Helper.CreateGraphics.
            this.Dispose_pm();
        }

        private void Generate_pm(RectangleF printBound_pm)
        {
            mainPageRow mPageRow_pm;
            PageRow pageRow_pm;

            Page oPage_pm;
            float curPos_pm = 0;

            ProcessText_zm pHelper = new ProcessText_zm();
            _docHelper_pm = new DocHelper(pHelper);

            _mLeft_pm = printBound_pm.Left;
            _mRight_pm = printBound_pm.Right;
            _mTop_pm = printBound_pm.Top;
            _mBottom_pm = printBound_pm.Bottom;
            // The report width is stored in pixels at 96 per inch; for example, 768 becomes 8
            // inches.
            _ReportWidth_pm = _Report_pm.ReportWidth / 96F;

            foreach (obtaDexControl control in _Report_pm.CrossSectionControls)
            {
                control.ConvertToInch_zm();
            }

            _docHelper_pm.SetPageRows(this, null, false);

            // Without a page header, the content area is the whole space between the margins.
            // Otherwise it lies between the page header and the page footer; for example, a top
            // margin of 0.5 and a header of 1.0 give _PRTop_pm 1.5.
            if (mPageHeader == null)
            {
                _PRTop_pm = _mTop_pm;
                _PRBottom_pm = _mBottom_pm;
            }
            else
            {
                _PRTop_pm = _mTop_pm + mPageHeader.PRow.Height;
                _PRBottom_pm = _mBottom_pm - mPageFooter.PRow.Height;
            }

            _PRHeight_pm = _PRBottom_pm - _PRTop_pm;
            _PRWidth_pm = _mRight_pm - _mLeft_pm;

            this.groupRepeatList.SetBound(_PRTop_pm, _PRBottom_pm, minCutHeight);

            curPos_pm = _PRTop_pm;
            oPage_pm = new Page(_Pages_pm.MaxPages + 1);

            //Check if ReportHeader exists............
            if (mReportHeader != null)
            {
                pageRow_pm = mReportHeader.PRow;
                bool printBeforePageHeader_pm = pageRow_pm.Info.RH.PrintBeforePageHeader;
                NewPage new_pm = Report.UseRollPaper ? NewPage.None : pageRow_pm.Info.RH.NewPage;
                if (new_pm == NewPage.BeforeAfter || new_pm == NewPage.Before)
                {
                    _Pages_pm.AddPage(oPage_pm);
                    oPage_pm = new Page(_Pages_pm.MaxPages + 1);
                    curPos_pm = _PRTop_pm;
                }

                // A report header printed before the page header starts at the top margin, above
                // the content area. Otherwise it starts below the page header.
                curPos_pm = (!printBeforePageHeader_pm && mPageHeader != null) ? _PRTop_pm : _mTop_pm;//set curPos to start of columns
                oPage_pm = RenderReportHeader_pm(ref mReportHeader, ref oPage_pm, ref curPos_pm);//Render ReportHeader

                if ((new_pm == NewPage.BeforeAfter || new_pm == NewPage.After) && oPage_pm.CountPageRow > 0)
                {
                    _Pages_pm.AddPage(oPage_pm);
                    oPage_pm = new Page(_Pages_pm.MaxPages + 1);
                    curPos_pm = _PRTop_pm;
                    // After a report header on its own page, page headers begin on the first page
                    // when not printed before it. Otherwise they begin on the page after the
                    // report header.
                    _startIdxPH_pm = (!printBeforePageHeader_pm ? 0 : _Pages_pm.Count);
                }
                else if (mPageHeader != null)
                {
                    if (!printBeforePageHeader_pm)
                    {
                        _startIdxPH_pm = 0;
                    }
                    else if (curPos_pm + mPageHeader.PRow.Height < _PRBottom_pm)
                    {
                        SectionInfo info_pm = mPageHeader.PRow.Info;
                        if (!info_pm.PH.CallInitialize() && _sEngine_pm.IsNew)
                        {
                            object[] param_pm = new object[] { info_pm.PH, EventArgs.Empty };
                            _sEngine_pm.Invoke(info_pm.PH.Name, Methods.Initialize, param_pm);
                        }

                        if (info_pm.PH.Visible == true)
                        {
                            PageRow pr_pm = CreatePageRowPHPF_pm(ref mPageHeader);
                            pr_pm.Top += curPos_pm;
                            oPage_pm.SetPageRow(pr_pm);
                            curPos_pm += pr_pm.Height;
                        }
                        _startIdxPH_pm = _Pages_pm.Count + 1;
                    }
                    else
                    {
                        // When the page header does not fit, the page is closed with only the
                        // report header, and page headers begin on the next page.
                        _Pages_pm.AddPage(oPage_pm);
                        oPage_pm = new Page(_Pages_pm.MaxPages + 1);
                        curPos_pm = _PRTop_pm;
                        _startIdxPH_pm = _Pages_pm.Count;
                    }
                }
            }

            //..........End ReportHeader

            //Start printing the groups.................
            while (!_dataManager_pm.EOF)
            {
                for (int i = 0; i < mPageRows.Count; i++)
                {
                    mPageRow_pm = mPageRows[i];
                    pageRow_pm = mPageRow_pm.PRow;

                    if (pageRow_pm.Type == SectionType.GroupHeader)
                    {

                        oPage_pm = RenderGroupHeader_pm(ref mPageRow_pm, ref curPos_pm, ref oPage_pm);
                        if (_dataManager_pm.EOF)
                            break;
                    }
                    else if (pageRow_pm.Type == SectionType.Detail)
                    {
                        oPage_pm = RenderDetail_pm(ref mPageRow_pm, ref curPos_pm, ref oPage_pm);
                    }
                    else if (pageRow_pm.Type == SectionType.GroupFooter)
                    {
                        oPage_pm = RenderGroupFooter_pm(ref mPageRow_pm, ref curPos_pm, ref oPage_pm);
                    }
                }
            }
            //........End groups rendering

            //Check if the last page had rows................
            if (oPage_pm != null && oPage_pm.PageIndex == _Pages_pm.MaxPages + 1 && oPage_pm.CountPageRow > 0)
            {
                _Pages_pm.AddPage(oPage_pm);
            }
            //.............

            #region KeepTogether
            if (_Pages_pm.MaxPages > 1)
            {
                // The first (Count - 1) / 2 rows are taken as group header rows; for example, 7
                // rows (3 headers, the detail, 3 footers) give 3.
                int length_pm = (mPageRows.Count - 1) / 2;
                bool moved_pm = false;
                for (int i = 0; i < length_pm; i++)
                {
                    pageRow_pm = mPageRows[i].PRow;
                    // Only the last two pages are examined. A moved group yields a page that
                    // replaces the last one.
                    oPage_pm = _Pages_pm.GetPage(_Pages_pm.MaxPages - 1);
                    oPage_pm = DoGroupKeepTogether_pm(ref pageRow_pm.Info.GHInstance, ref oPage_pm, ref curPos_pm, out moved_pm);

                    if (oPage_pm != null && moved_pm)
                    {
                        _Pages_pm.Remove(_Pages_pm.MaxPages - 1);
                        _Pages_pm.AddPage(oPage_pm);
                    }
                }
            }
            #endregion

            //Start ReportFooter...........................
            if (mReportFooter != null)
                RenderReportFooter_pm(ref mReportFooter);
            //............End ReportFooter

            _Report_pm.MaxPages = _Pages_pm.MaxPages;

            //Start PageHeader and PageFooter...................
            if (null != mPageHeader)
            {
                RenderPHPF_pm();
            }
            else
            {
                CallPageInitialize_pm();
            }
            //........End PageHeader and PageFooter

            if (Report.UseRollPaper)
            {
                PageSettings ps_pm = _Report_pm.PageSetting;
                float pWidth_pm = ps_pm.PaperWidth;
                float pHeight_pm = 0;
                if (_Pages_pm.MaxPages > 0)
                {
                    Page lastPage_pm = _Pages_pm.GetPage(_Pages_pm.MaxPages - 1);
                    if (lastPage_pm.CountPageRow == 0)
                    {
                        pHeight_pm = _PRTop_pm;
                    }
                    else
                    {
                        pageRow_pm = lastPage_pm.PageRows.Item(lastPage_pm.CountPageRow - 1);
                        pHeight_pm = pageRow_pm.Top + pageRow_pm.Height;
                    }
                    if (null != lastPage_pm.PageFooterRow)
                    {
                        lastPage_pm.PageFooterRow.Top = pHeight_pm;
                        pHeight_pm += lastPage_pm.PageFooterRow.Height;
                    }
                    pHeight_pm += BottomMargin;
                }
                _mBottom_pm = pHeight_pm;
                ps_pm.PaperKind = System.Drawing.Printing.PaperKind.Custom;
                ps_pm.PaperWidth = pWidth_pm;
                // The height is stored in hundredths of an inch, the unit that PageWidth and
                // PageHeight divide by 100; for example, 7.2 becomes 720.
                ps_pm.PaperHeight = pHeight_pm * 100;
                _printDocEx_pm.SetPageSettings();
                _printDocEx_pm.SetPrinter(true);
            }

            if (null != _docHelper_pm)
            {
                _docHelper_pm.Dispose();
                _docHelper_pm = null;
            }

            if (pHelper != null)
            {
                pHelper.Dispose();
            }
        }
        #endregion

        #region Render Group Methods

        private void AddDefaultPage_pm()
        {
            _Pages_pm.AddPage(new Page(_Pages_pm.MaxPages + 1));
        }

        private Page RenderReportHeader_pm(ref mainPageRow mPageRow_pm, ref Page oPage_pm, ref float curPos_pm)
        {
            Page nPage_pm = oPage_pm;
            SectionInfo info_pm = mPageRow_pm.PRow.Info;
            if (!info_pm.RH.CallInitialize() && _sEngine_pm.IsNew)
            {
                object[] param_pm = new object[] { info_pm.RH, EventArgs.Empty };
                _sEngine_pm.Invoke(info_pm.RH.Name, Methods.Initialize, param_pm);
            }

            if (info_pm.RH.Visible == true)
            {
                PageBreaks pb_pm = new PageBreaks();
                PageRow pr_pm = null;
                pr_pm = _docHelper_pm.CreatePageRow(this._cRowIndex_pm, 0, ref pr_pm, ref mPageRow_pm, ref pb_pm, curPos_pm, false);
                if (pb_pm.Count > 0 && !this._Report_pm.UseRollPaper)
                {
                    nPage_pm = PageBreak_pm(ref mPageRow_pm, ref pr_pm, ref pb_pm, ref nPage_pm, info_pm.KeepTogether, ref curPos_pm, false);
                }
                else
                {
                    nPage_pm = AddPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref pr_pm, ref nPage_pm);
                }
            }
            return nPage_pm;
        }

        private Page RenderGroupHeader_pm(ref mainPageRow mPageRow_pm, ref float curPos_pm, ref Page oPage_pm)
        {
            Page nPage_pm = oPage_pm;
            SectionInfo info_pm = mPageRow_pm.PRow.Info;

            if (!_IsFetched_pm)
            {
                _dataManager_pm.DataFetch();
                if (_dataManager_pm.EOF)
                    return nPage_pm;

                // The header keeps the fetched row as pending, so the detail that follows uses it
                // without fetching.
                _IsFetched_pm = true;
            }

            _cRowIndex_pm = _dataManager_pm.RowIndex;

            bool useRoll = this._Report_pm.UseRollPaper;

            // The header is rendered only when the group value changes. While IsOfGroup holds, the
            // current group simply continues.
            if (!DocHelper.IsOfGroup(ref info_pm))
            {
                //Start New Page Break
                NewPage new_pm = info_pm.GH.NewPage;
                if (new_pm == NewPage.BeforeAfter || new_pm == NewPage.Before)
                {
                    if (nPage_pm.CountPageRow > 0)
                    {
                        _Pages_pm.AddPage(nPage_pm);
                        nPage_pm = new Page(_Pages_pm.MaxPages + 1);
                        curPos_pm = _PRTop_pm;
                    }
                }
                info_pm.UpdateGroupFields();//Update data values
                // At this point info_pm.GHInstance still holds the previous group's header row,
                // because it is replaced only below. This checks whether the group that just ended
                // should move whole onto the current page.
                nPage_pm = DoGroupKeepTogether_pm(ref info_pm.GHInstance, ref nPage_pm, ref curPos_pm, out _);
                //End New Page Break

                info_pm.StartPoint = curPos_pm;
                if (!info_pm.GH.CallInitialize() && _sEngine_pm.IsNew)
                {
                    object[] param_pm = new object[] { info_pm.GH, EventArgs.Empty };
                    _sEngine_pm.Invoke(info_pm.GH.Name, Methods.Initialize, param_pm);
                }

                bool visible_pm = info_pm.GH.Visible;
                PageBreaks pb_pm = new PageBreaks();
                PageRow pr_pm = null;
                if (visible_pm == true)
                {
                    pr_pm = _docHelper_pm.CreatePageRow(this._cRowIndex_pm, 0, ref pr_pm, ref mPageRow_pm, ref pb_pm, curPos_pm, true);
                }
                info_pm.GHInstance = pr_pm;
                // AddPageRow_pm and the split paths overwrite this with the page where the row
                // actually lands. That page is stored as the group's start page for keep-together.
                this._AddRowPageIndex_pm = nPage_pm.PageIndex;
                if (visible_pm == true)
                {
                    if (this.isGroupRepeatAllPage)
                    {
                        // A header that breaks across pages, or that is not set to repeat, clears
                        // its slot, so nothing is repeated for it.
                        this.groupRepeatList.UpdateItem(info_pm.GH.Name,
                          pb_pm.Count > 0 || !info_pm.GH.RepeatAllPages
                          ? null : pr_pm);
                    }
                    if (pb_pm.Count > 0 && !useRoll)
                    {
                        nPage_pm = PageBreak_pm(ref mPageRow_pm, ref pr_pm, ref pb_pm, ref nPage_pm,
                            info_pm.KeepTogether, ref curPos_pm, false);
                    }
                    else
                    {
                        nPage_pm = AddPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref pr_pm, ref nPage_pm);
                    }
                }
                info_pm.PageIndex = _AddRowPageIndex_pm;
                info_pm.DataRowIndex = _cRowIndex_pm;

                if (!useRoll)
                {
                    if (new_pm != NewPage.None && !_dataManager_pm.EOF)
                    {
                        if (new_pm == NewPage.BeforeAfter || new_pm == NewPage.After)
                        {
                            if (nPage_pm.CountPageRow > 0)
                            {
                                _Pages_pm.AddPage(nPage_pm);
                                nPage_pm = new Page(_Pages_pm.MaxPages + 1);
                                curPos_pm = _PRTop_pm;
                            }
                        }
                    }
                }
            }

            return nPage_pm;
        }

        private Page DoGroupKeepTogether_pm(ref PageRow PRow_pm, ref Page nPage_pm, ref float curPos_pm, out bool moved_pm)
        {
            if (PRow_pm != null)
            {
                SectionInfo info_pm = PRow_pm.Info;
                // The group moves only when all of these hold: the whole group must stay together,
                // no page breaks or repeated headers are in use, the group began on the page just
                // before this one, this page already has rows, and the group did not begin at the
                // top of the content area, where moving it would gain nothing.
                if (info_pm.GH.GroupKeepTogether == GroupKeepTogether.All && !IsPageBreakDetail
                            && !IsPageBreakGroup && !isGroupRepeatAllPage
                            && nPage_pm.PageIndex - info_pm.PageIndex == 1
                            && nPage_pm.CountPageRow > 0 && info_pm.StartPoint > _PRTop_pm)
                {
                    Page oPage_pm = _Pages_pm.GetPage(info_pm.PageIndex - 1);
                    int index_pm = oPage_pm.PageRows.IndexOf(PRow_pm);
                    if (index_pm != -1)
                    {
                        // The group moves only if all of its rows on both pages fit one content
                        // area; for example, 4.2 + 3.1 = 7.3 inches fits an area from 1.5 to 9.5
                        // (8.0 inches).
                        if (this.MeasureGroupHeight_pm(index_pm, ref oPage_pm, ref nPage_pm)
                            <= this._PRBottom_pm - this._PRTop_pm)
                        {
                            nPage_pm = this.MoveGroupToNewPage_pm(ref curPos_pm, index_pm, ref oPage_pm, ref nPage_pm);
                            moved_pm = true;
                            return nPage_pm;
                        }
                    }
                }
            }
            moved_pm = false;
            return nPage_pm;
        }

        private Page MoveGroupToNewPage_pm(ref float curPos_pm, int index_pm,
            ref Page startPage_pm, ref Page finishPage_pm)
        {
            PageRow mPageRow_pm;
            PageRow prevRow_pm = null;
            Page oPage_pm = startPage_pm;
            Page nPage_pm = new Page(startPage_pm.PageIndex + 1);
            curPos_pm = _PRTop_pm;

            // There are two passes: the start page from index_pm to its end, then the finish page
            // from its first row. All rows land on one new page numbered startPage + 1, which the
            // caller uses in place of the finish page.
            for (int i = 0; i < 2; i++)
            {
                int count_pm = oPage_pm.CountPageRow;
                for (int j = index_pm; j < count_pm; j++)
                {
                    // The row is always read at index_pm, not j. The else branch removes each
                    // moved row, so the next row slides into index_pm. A split piece is not
                    // removed but merged into the previous row, so index_pm is stepped past it.
                    mPageRow_pm = oPage_pm.PageRows.Item(index_pm);
                    if (prevRow_pm != null && prevRow_pm.IsSplit)//Probably, because of keep together, group became one full page and was split.
                    {
                        curPos_pm -= prevRow_pm.Height;
                        this._docHelper_pm.AddSplitPageRow(ref prevRow_pm, ref mPageRow_pm);
                        curPos_pm += prevRow_pm.Height;
                        index_pm++;
                    }
                    else
                    {
                        mPageRow_pm.Top = curPos_pm;
                        nPage_pm.SetPageRow(mPageRow_pm);
                        if (mPageRow_pm.Type == SectionType.GroupHeader)
                        {
                            // Moved group headers take the new page and top, so a later
                            // keep-together check measures from where they now are.
                            mPageRow_pm.Info.PageIndex = nPage_pm.PageIndex;
                            mPageRow_pm.Info.StartPoint = curPos_pm;
                        }
                        curPos_pm += mPageRow_pm.Height;
                        oPage_pm.PageRows.Remove(mPageRow_pm);
                    }
                    prevRow_pm = mPageRow_pm;
                }

                index_pm = 0;
                oPage_pm = finishPage_pm;
            }
            return nPage_pm;
        }

        private float MeasureGroupHeight_pm(int index_pm,
            ref Page startPage_pm, ref Page finishPage_pm)
        {
            float height_pm = 0;
            // This adds the row heights from index_pm to the end of the start page, then every row
            // of the finish page.
            Page[] pages_pm = new Page[] { startPage_pm, finishPage_pm };
            for (int j = 0; j < 2; j++)
            {
                Page oPage_pm = pages_pm[j];
                int count_pm = oPage_pm.CountPageRow;
                for (int i = index_pm; i < count_pm; i++)
                {
                    PageRow mPageRow_pm = oPage_pm.PageRows.Item(i);
                    height_pm += mPageRow_pm.Height;
                }
                index_pm = 0;
            }
            return height_pm;
        }

        private Page RenderDetail_pm(ref mainPageRow mPageRow_pm, ref float curPos_pm, ref Page oPage_pm)
        {
            NewPage newPage_pm = NewPage.None;
            Page nPage_pm = oPage_pm;
            Detail detail_pm = mPageRow_pm.PRow.Info.D;
            mPageRow_pm.IsFirstDetail = true;
            int columnIndex_pm = 0;
            int columnCount_pm = mPageRow_pm.ColCount;
            bool hasGroup_pm = (GroupFields != null && GroupFields.Length > 0);
            PageRow pr_pm = null;
            bool rowComplete_pm;
            bool useRoll_pm = this._Report_pm.UseRollPaper;

            while (!_dataManager_pm.EOF)
            {
                if (!_IsFetched_pm)
                {
                    _dataManager_pm.DataFetch();
                    if (_dataManager_pm.EOF)
                    {
                        _IsFetched_pm = true;
                        break;
                    }
                }

                // The fetched row is consumed here. _IsFetched_pm marks a row that was fetched but
                // not yet used, so the next section does not fetch again.
                _IsFetched_pm = false;

                _cRowIndex_pm = _dataManager_pm.RowIndex;
                // A row outside the current group ends the detail run. The row index is stepped
                // back and MoveBack is set, so the group footers and headers process this row
                // next.
                if (hasGroup_pm && !DocHelper.IsDetailOfGroup(ref GroupFields))
                {
                    _IsFetched_pm = false;
                    _cRowIndex_pm--;
                    _dataManager_pm.MoveBack = true;
                    return nPage_pm;
                }

                DocHelper.CalSummaryRunning(ref mPageRow_pm, false);

                if (!detail_pm.CallInitialize() && _sEngine_pm.IsNew)
                {
                    object[] param_pm = new object[] { detail_pm, EventArgs.Empty };
                    _sEngine_pm.Invoke(detail_pm.Name, Methods.Initialize, param_pm);
                }

                newPage_pm = detail_pm.NewPage;
                // With several columns, one page row holds several data rows. A break before is
                // checked only when a new page row starts, at column 0.
                if (!useRoll_pm && columnIndex_pm == 0)
                {
                    if (newPage_pm != NewPage.None
                        && (newPage_pm == NewPage.BeforeAfter || newPage_pm == NewPage.Before) && nPage_pm.CountPageRow > 0)
                    {
                        _Pages_pm.AddPage(nPage_pm);
                        nPage_pm = new Page(nPage_pm.PageIndex + 1);
                        curPos_pm = _PRTop_pm;
                    }
                }

                PageBreaks pb_pm = new PageBreaks();
                if (detail_pm.Visible == true)
                {
                    pr_pm = _docHelper_pm.CreatePageRow(this._cRowIndex_pm, columnIndex_pm, ref pr_pm, ref mPageRow_pm, ref pb_pm, curPos_pm, true);
                }
                mPageRow_pm.IsFirstDetail = false;
                if (detail_pm.Visible == true)
                {
                    rowComplete_pm = false;
                    // Columns fill left to right, and the page row is placed only once the last
                    // column is used. For example, with 3 columns, data rows 1 to 3 share one page
                    // row.
                    if (columnCount_pm > 1)
                    {
                        columnIndex_pm++;
                        if (columnIndex_pm >= columnCount_pm)
                            rowComplete_pm = true;
                    }
                    else
                        rowComplete_pm = true;
                    if (rowComplete_pm)
                    {
                        if (pb_pm.Count > 0 && !useRoll_pm)
                        {
                            nPage_pm = PageBreak_pm(ref mPageRow_pm, ref pr_pm, ref pb_pm, ref nPage_pm, detail_pm.KeepTogether, ref curPos_pm, false);
                        }
                        else
                        {
                            nPage_pm = AddPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref pr_pm, ref nPage_pm);
                        }
                        columnIndex_pm = 0;
                        pr_pm = null;
                    }
                }
                // A break after is checked only once the page row is complete.
                if (!useRoll_pm && columnIndex_pm == 0)
                {
                    if (newPage_pm != NewPage.None
                        && (newPage_pm == NewPage.BeforeAfter || newPage_pm == NewPage.After) && nPage_pm.CountPageRow > 0)
                    {
                        _Pages_pm.AddPage(nPage_pm);
                        nPage_pm = new Page(nPage_pm.PageIndex + 1);
                        curPos_pm = _PRTop_pm;
                    }
                }
            }

            // A partly filled multi-column row left when the data runs out or the group changes is
            // placed here.
            if (pr_pm != null)
            {
                nPage_pm = AddPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref pr_pm, ref nPage_pm);
                if (!useRoll_pm && newPage_pm != NewPage.None
                    && (newPage_pm == NewPage.BeforeAfter || newPage_pm == NewPage.After) &&
                    nPage_pm.CountPageRow > 0)
                {
                    _Pages_pm.AddPage(nPage_pm);
                    nPage_pm = new Page(nPage_pm.PageIndex + 1);
                    curPos_pm = _PRTop_pm;
                }
                columnIndex_pm = 0;
                pr_pm = null;
            }
            return nPage_pm;
        }

        private Page RenderGroupFooter_pm(ref mainPageRow mPageRow_pm, ref float curPos_pm, ref Page oPage_pm)
        {
            Page nPage_pm = oPage_pm;
            SectionInfo info1_pm = mPageRow_pm.PRow.Info;
            SectionInfo info_pm = info1_pm.ParentGHInfo;

            bool useRoll_pm = this._Report_pm.UseRollPaper;

            // A group footer renders when its parent group ends, either because the data is at EOF
            // or because the next row belongs to another group.
            if (info_pm != null && (_dataManager_pm.EOF | !DocHelper.IsOfGroup(ref info_pm)))
            {
                NewPage newPage_pm = info1_pm.GF.NewPage;
                if (newPage_pm != NewPage.None && (newPage_pm == NewPage.BeforeAfter || newPage_pm == NewPage.Before))
                {
                    if (nPage_pm.CountPageRow > 0)
                    {
                        _Pages_pm.AddPage(nPage_pm);
                        nPage_pm = new Page(_Pages_pm.MaxPages + 1);
                        curPos_pm = _PRTop_pm;
                    }
                }

                // Footer functions are computed over the data rows from the group's first row to
                // the current one.
                _docHelper_pm.RunFx(ref mPageRow_pm.FxTextFields, info_pm.DataRowIndex, _cRowIndex_pm);

                if (!info1_pm.GF.CallInitialize() && _sEngine_pm.IsNew)
                {
                    object[] param_pm = new object[] { info1_pm.GF, EventArgs.Empty };
                    _sEngine_pm.Invoke(info1_pm.GF.Name, Methods.Initialize, param_pm);
                }

                if (info1_pm.GF.Visible == true)
                {
                    PageBreaks pb_pm = new PageBreaks();
                    PageRow mPageRow1_pm = null;
                    mPageRow1_pm = _docHelper_pm.CreatePageRow(_cRowIndex_pm, 0, ref mPageRow1_pm, ref mPageRow_pm, ref pb_pm, curPos_pm, false);
                    if (pb_pm.Count > 0 && !useRoll_pm)
                    {
                        nPage_pm = PageBreak_pm(ref mPageRow_pm, ref mPageRow1_pm, ref pb_pm, ref nPage_pm, info1_pm.KeepTogether, ref curPos_pm, info1_pm.GF.PrintAtBottom);
                    }
                    else
                    {
                        if (info1_pm.GF.PrintAtBottom && !useRoll_pm)
                        {
                            nPage_pm = PrintAtBottom_pm(ref mPageRow_pm, ref curPos_pm, ref mPageRow1_pm, ref nPage_pm, info1_pm.KeepTogether);
                            // A print-at-bottom footer skips the break-after check below.
                            return nPage_pm;
                        }

                        nPage_pm = AddPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref mPageRow1_pm, ref nPage_pm);
                    }
                }
                if (!useRoll_pm && newPage_pm != NewPage.None
                    && (newPage_pm == NewPage.BeforeAfter || newPage_pm == NewPage.After) && nPage_pm.CountPageRow > 0)
                {
                    _Pages_pm.AddPage(nPage_pm);
                    nPage_pm = new Page(_Pages_pm.MaxPages + 1);
                    curPos_pm = _PRTop_pm;
                }
            }
            return nPage_pm;
        }

        private void RenderPHPF_pm()
        {
            #region variable
            PageRow ph_pm = mPageHeader.PRow;//PageHeader
            PageRow pf_pm = mPageFooter.PRow;//PageFooter
            Page curPage_pm;
            FxTextFieldPF curFxTextPF_pm;

            TextBoxInfo tbInfo_pm;
            obtaDexTextBox tb_pm;
            AggregateType aType_pm;
            object val_pm;

            // Page headers and footers are built only after all pages exist, so the final page
            // count is known.
            int page_count_pm = this._Pages_pm.MaxPages;//PageCount

            // The stored header and footer rows are offset once to their page positions. Every
            // page copies them through CreatePageRowPHPF_pm.
            ph_pm.Top += _mTop_pm;
            pf_pm.Top += (_mBottom_pm - pf_pm.Height);

            FxTextFieldPF[] fxTextFieldPFs_pm = mPageFooter.fxTextFieldPF;
            SectionInfo phInfo_pm = ph_pm.Info;
            SectionInfo pfInfo_pm = pf_pm.Info;

            int fxCount_pm = -1;
            if (null != fxTextFieldPFs_pm)
                fxCount_pm = fxTextFieldPFs_pm.Length;

            int index_pm = -1;
            int endIndex_pm = -1;
            bool bFirst_pm = true;

            bool bHasPageInitializeEvent = (_Report_pm.pageInitialize != null);
            #endregion

            for (int i = 0; i < page_count_pm; i++)
            {
                curPage_pm = this._Pages_pm.GetPage(i);

                //Render PageHeader
                if (i >= _startIdxPH_pm)
                {
                    if (!phInfo_pm.PH.CallInitialize() && _sEngine_pm.IsNew)
                    {
                        object[] param_pm = new object[] { phInfo_pm.PH, EventArgs.Empty };
                        _sEngine_pm.Invoke(phInfo_pm.PH.Name, Methods.Initialize, param_pm);
                    }
                    curPage_pm.PageHeaderRow = this.CreatePageRowPHPF_pm(ref mPageHeader);
                }

                //Run FxFields in PageFooter
                for (int j = 0; j < fxCount_pm; j++)
                {
                    curFxTextPF_pm = fxTextFieldPFs_pm[j];
                    tbInfo_pm = curFxTextPF_pm.tbxField.Info;
                    tb_pm = tbInfo_pm.TextBox;
                    SummaryRunning sRunning_pm = tb_pm.SummaryRunning;
                    aType_pm = tb_pm.SummaryFunc;

                    // This finds the first detail data row on the page. The backward pass then
                    // finds the last one, stopping just after the first.
                    int[] indexs_pm = GetIndex_pm(ref curPage_pm, ref curFxTextPF_pm, 0, curPage_pm.CountPageRow - 1, 1);
                    if (indexs_pm[0] != -1)
                    {
                        index_pm = indexs_pm[0];

                        indexs_pm = GetIndex_pm(ref curPage_pm, ref curFxTextPF_pm, curPage_pm.CountPageRow - 1, indexs_pm[1] + 1, -1);

                        endIndex_pm = indexs_pm[0];
                        // A page with a single detail row aggregates just that row.
                        if (endIndex_pm < index_pm)
                            endIndex_pm = index_pm;


                        val_pm = tbInfo_pm.Field.Aggregate(index_pm, endIndex_pm, tb_pm.SummaryFunc);
                    }
                    else
                    {
                        val_pm = null;
                    }
                    // Running sums and counts over all pages add this page's result to the total
                    // carried in memValue. The first page starts the total.
                    if (sRunning_pm == SummaryRunning.All &&
                            (aType_pm == AggregateType.Sum || aType_pm == AggregateType.Count))
                    {
                        object objMem_pm = tbInfo_pm.memValue;
                        // A page without detail rows shows and carries the total so far.
                        if (!bFirst_pm && val_pm == null)
                            val_pm = objMem_pm;
                        else if (!bFirst_pm)
                        {
                            // The sum takes the type of the page's result (a count is an int); if
                            // the carried total has another type, the value stays this page's
                            // result alone.
                            try
                            {
                                if (val_pm is int)
                                {
                                    val_pm = (int)objMem_pm + (int)val_pm;
                                }
                                else if (val_pm is float)
                                {
                                    val_pm = (float)objMem_pm + (float)val_pm;
                                }
                                else if (val_pm is decimal)
                                {
                                    val_pm = (decimal)objMem_pm + (decimal)val_pm;
                                }
                                else if (val_pm is double)
                                {
                                    val_pm = (double)objMem_pm + (double)val_pm;
                                }
                            }
                            catch
                            {
                            }
                        }

                        tb_pm.Value = val_pm;
                        // A null result is carried forward as 0.
                        tbInfo_pm.memValue = val_pm == null ? 0 : val_pm;
                    }
                    else
                    {
                        tb_pm.Value = val_pm;
                    }
                }

                if (!pfInfo_pm.PF.CallInitialize() && _sEngine_pm.IsNew)
                {
                    object[] param_pm = new object[] { pfInfo_pm.PF, EventArgs.Empty };
                    _sEngine_pm.Invoke(pfInfo_pm.PF.Name, Methods.Initialize, param_pm);
                }

                curPage_pm.PageFooterRow = this.CreatePageRowPHPF_pm(ref mPageFooter);
                bFirst_pm = false;

                //Call PageInitialize() event
                if (bHasPageInitializeEvent)
                {
                    CallPageInitialize_pm(ref curPage_pm);
                }
            }
        }

        private void CallPageInitialize_pm()
        {
            if (_Report_pm.pageInitialize == null)
                return;

            for (int i = 0; i < _Pages_pm.MaxPages; ++i)
            {
                Page page_pm = _Pages_pm.GetPage(i);
                CallPageInitialize_pm(ref page_pm);
            }
        }

        private void CallPageInitialize_pm(ref Page page)
        {
            if (pageInitializeArgs == null)
            {
                pageInitializeArgs = new PageInitializeArgs();
            }
            pageInitializeArgs.PageNumber = page.PageIndex;

            if (!_Report_pm.CallPageInitialize(pageInitializeArgs) && _sEngine_pm.IsNew)
            {
                object[] param_pm = new object[] { _Report_pm, pageInitializeArgs };
                _sEngine_pm.Invoke("Report", Methods.PageInitialize, param_pm);
            }

            page.showWaterMark = _Report_pm.WaterMark.Visible;
        }

        private int[] GetIndex_pm(ref Page page_pm, ref FxTextFieldPF FxTextPF_pm, int index_pm, int endIndex_pm, int step_pm)
        {
            bool endWhile = false;
            if (step_pm > 0 && index_pm <= endIndex_pm)
                endWhile = true;
            else if (step_pm < 0 && index_pm >= endIndex_pm)
                endWhile = true;

            while (endWhile)
            {
                PageRow row_pm = page_pm.PageRows.Item(index_pm);
                if (row_pm.Type == SectionType.Detail)
                {
                    // A flag set by an earlier call makes the next detail row that is examined be
                    // passed over once.
                    if (FxTextPF_pm.IsSkip)
                    {
                        FxTextPF_pm.IsSkip = false;
                    }
                    else if (row_pm.IsSplit)
                    {
                        foreach (PageField field_pm in row_pm.PFields)
                        {
                            if (field_pm.Type == ControlType.TextBox
                                    && field_pm.control == FxTextPF_pm.DetailControl)
                            {
                                FxTextPF_pm.IsSkip = true;
                                return new int[] { row_pm.RowIndex, index_pm };
                            }
                        }
                    }
                    else
                    {
                        return new int[] { row_pm.RowIndex, index_pm };
                    }
                }
                if (index_pm == endIndex_pm)
                {
                    endWhile = false;
                }
                else
                {
                    index_pm += step_pm;
                }
            }
            return new int[] { -1, -1 };
        }
        #endregion

        #region CreatePageRowPHPF

        private PageRow CreatePageRowPHPF_pm(ref mainPageRow mPageRow_pm)
        {
            PageRow oPageRow_pm = mPageRow_pm.PRow;
            ControlType type_pm;

            mainPageField[] mfields_pm = mPageRow_pm.mPageFields;

            // Every page gets its own copy of the header or footer row and its fields, so the
            // per-page values and scripts do not overwrite each other.
            PageRow pr_pm = oPageRow_pm.GetNew(oPageRow_pm.Top, false);
            PageFields fs_pm = pr_pm.PFields;

            int length_pm = mfields_pm.Length;
            mainPageField mField_pm = null;

            for (int i = 0; i < length_pm; i++)
            {
                mField_pm = mfields_pm[i];
                type_pm = mField_pm.cType;

                if (type_pm == ControlType.TextBox)
                {
                    TextBoxField tbField_pm = TextBoxField.GetNew(ref mField_pm, 0);
                    fs_pm.Add(tbField_pm);
                }
                else if (type_pm == ControlType.Label)
                {
                    LabelField lbField_pm = LabelField.GetNew(ref mField_pm, 0);
                    fs_pm.Add(lbField_pm);
                }
                else if (type_pm == ControlType.Line)
                {
                    LineField lnField_pm = LineField.GetNew(ref mField_pm, 0);
                    fs_pm.Add(lnField_pm);
                }
                else if (type_pm == ControlType.Picture)
                {
                    PictureField pcField_pm = PictureField.GetNew(ref mField_pm, 0);
                    fs_pm.Add(pcField_pm);
                }
                else if (type_pm == ControlType.CheckBox)
                {
                    CheckBoxField cbField_pm = CheckBoxField.GetNew(ref mField_pm, 0);
                    fs_pm.Add(cbField_pm);
                }
                else if (type_pm == ControlType.Shape)
                {
                    ShapeField sField_pm = ShapeField.GetNew(ref mField_pm, 0);
                    fs_pm.Add(sField_pm);
                }
                else if (type_pm == ControlType.RichTextField)
                {
                    RichTextField rtField_pm = RichTextField.GetNew(ref mField_pm, 0);
                    fs_pm.Add(rtField_pm);
                }
                else if (type_pm == ControlType.Barcode)
                {
                    BarcodeField bField_pm = BarcodeField.GetNew(ref mField_pm, 0);
                    fs_pm.Add(bField_pm);
                }
                else if (type_pm == ControlType.Chart)
                {
                    ChartField chField_pm = ChartField.GetNew(ref mField_pm, 0);
                    fs_pm.Add(chField_pm);
                }
            }

            mainPageField[] mcsFields_pm = mPageRow_pm.mCrossSectionFields;
            if (mcsFields_pm != null && mcsFields_pm.Length != 0)
            {
                length_pm = mcsFields_pm.Length;

                pr_pm.CrossSectionFields = new PageFields(length_pm);

                for (int i = 0; i < length_pm; i++)
                {
                    mField_pm = mcsFields_pm[i];
                    pr_pm.CrossSectionFields.Add(CrossSectionField.GetNew(ref mField_pm));
                }
            }

            return pr_pm;
        }

        #endregion

        #region Render ReportFooter Method
        private void RenderReportFooter_pm(ref mainPageRow mPageRow_pm)
        {
            PageRow pageRow_pm = null;
            float curPos_pm;

            SectionInfo info_pm = mPageRow_pm.PRow.Info;

            // The footer continues on the last page. That page is taken out and added back at the
            // end, unless a break-before with rows present starts a new page, in which case the
            // last page stays.
            Page oPage_pm = _Pages_pm.GetPage(_Pages_pm.MaxPages - 1);

            bool useRoll_pm = this._Report_pm.UseRollPaper;
            NewPage new_pm = useRoll_pm ? NewPage.None : info_pm.RF.NewPage;
            if (new_pm != NewPage.None && (new_pm == NewPage.BeforeAfter || new_pm == NewPage.Before)
                && oPage_pm.CountPageRow > 0)
            {
                oPage_pm = new Page(_Pages_pm.MaxPages + 1);
            }
            else
                _Pages_pm.Remove(_Pages_pm.MaxPages - 1);

            // Placement continues right after the last row of the page.
            if (oPage_pm.CountPageRow == 0)
            {
                curPos_pm = _PRTop_pm;
            }
            else
            {
                pageRow_pm = oPage_pm.PageRows.Item(oPage_pm.CountPageRow - 1);
                curPos_pm = pageRow_pm.Top + pageRow_pm.Height;
            }

            // Report footer functions span every data row, from 0 to the last row.
            _docHelper_pm.RunFx(ref mPageRow_pm.FxTextFields, 0, _cRowIndex_pm);

            if (!info_pm.RF.CallInitialize() && _sEngine_pm.IsNew)
            {
                object[] param_pm = new object[] { info_pm.RF, EventArgs.Empty };
                _sEngine_pm.Invoke(info_pm.RF.Name, Methods.Initialize, param_pm);
            }

            PageBreaks pb_pm = new PageBreaks();
            if (info_pm.RF.Visible == true)
            {
                pageRow_pm = _docHelper_pm.CreatePageRow(_cRowIndex_pm, 0, ref pageRow_pm,
                    ref mPageRow_pm, ref pb_pm, curPos_pm, false);
                if (pb_pm.Count > 0 && !useRoll_pm)
                {
                    oPage_pm = PageBreak_pm(ref mPageRow_pm, ref pageRow_pm, ref pb_pm, ref oPage_pm, info_pm.KeepTogether, ref curPos_pm, info_pm.RF.PrintAtBottom);
                }
                else
                {
                    if (info_pm.RF.PrintAtBottom && !useRoll_pm)
                    {
                        oPage_pm = PrintAtBottom_pm(ref mPageRow_pm, ref curPos_pm, ref pageRow_pm, ref oPage_pm, info_pm.KeepTogether);
                    }
                    else
                    {
                        oPage_pm = AddPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref pageRow_pm, ref oPage_pm);
                    }
                }
            }

            _Pages_pm.AddPage(oPage_pm);
        }
        #endregion

        #region Page Methods
        private Page PageBreak_pm(ref mainPageRow mPageRow_pm, ref PageRow pagerow_pm, ref PageBreaks pagebreakTop_pm, ref Page page_pm, bool KeepTogether_pm, ref float curPos_pm, bool IsPrintAtBottom_pm)
        {
            float top_pm = 0;
            float length_pm = 0;
            Page oPage_pm = page_pm;

            PageRow pr1_pm = pagerow_pm;
            PageRow pr2_pm = null;

            // Break positions are measured from the row's own top. Each cut length is the gap
            // between successive breaks, laid from curPos; for example, breaks at 3.0 and 7.5 from
            // curPos 2.0 cut at 5.0 and then give a 4.5-inch second piece.
            float startPoint_pm = ((pagerow_pm.Type == SectionType.ReportHeader)
                && (pagerow_pm.Info.RH.PrintBeforePageHeader == true))
                ? _mTop_pm : _PRTop_pm;

            foreach (float break_pm in pagebreakTop_pm)
            {
                length_pm = break_pm - top_pm;
                top_pm = break_pm;
                _docHelper_pm.SplitPageRow(ref mPageRow_pm, ref pr1_pm, out pr2_pm, startPoint_pm, length_pm + curPos_pm);
                if (IsPrintAtBottom_pm)
                {
                    oPage_pm = PrintAtBottom_pm(ref mPageRow_pm, ref curPos_pm, ref pr1_pm, ref oPage_pm, KeepTogether_pm);
                }
                else
                {
                    oPage_pm = AddPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref pr1_pm, ref oPage_pm);
                }
                pr1_pm = pr2_pm;
                // Every page break closes the page, even when the piece ended above the bottom.
                _Pages_pm.AddPage(oPage_pm);
                oPage_pm = new Page(oPage_pm.PageIndex + 1);
                curPos_pm = startPoint_pm;
            }
            // The piece after the last break always starts a fresh page at the start point.
            curPos_pm = startPoint_pm;
            if (IsPrintAtBottom_pm)
            {
                oPage_pm = PrintAtBottom_pm(ref mPageRow_pm, ref curPos_pm, ref pr1_pm, ref oPage_pm, KeepTogether_pm);
            }
            else
            {
                oPage_pm = AddPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref pr1_pm, ref oPage_pm);
            }
            return oPage_pm;
        }

        private Page AddPageRow_pm(ref mainPageRow mPageRow_pm, ref float curPos_pm, ref PageRow pageRow_pm, ref Page page_pm)
        {
            Page oPage_pm = page_pm;
            if (this.Report.UseRollPaper)//In case of using roll paper
            {
                pageRow_pm.Top = curPos_pm;
                this._AddRowPageIndex_pm = oPage_pm.PageIndex;
                curPos_pm += pageRow_pm.Height;
                oPage_pm.SetPageRow(pageRow_pm);
                return page_pm;
            }

            // Space for repeated group headers is reserved only for detail and group-footer rows.
            // It counts only when the row would start at the top of the content area, because
            // RepeatGroupHeader_pm fills only an empty page. For example, with a top of 1.5, a
            // bottom of 9.5, repeated headers of 0.6 and a row of 0.5, a row at curPos 1.5 is
            // tested as 1.5 + 0.6 + 0.5 = 2.6.
            float ghHeight_pm = this.isGroupRepeatAllPage && (pageRow_pm.Type == SectionType.Detail
                || pageRow_pm.Type == SectionType.GroupFooter) ? this.groupRepeatList.GetHeight() : 0;
            if (curPos_pm + (curPos_pm > this._PRTop_pm ? 0 : ghHeight_pm) + pageRow_pm.Height > _PRBottom_pm)
            {
                // A keep-together row that is not at the top and that fits a whole content area,
                // headers included, moves to a new page. Otherwise it is split, because no page
                // could hold it whole.
                if (pageRow_pm.Info.KeepTogether)
                {
                    if (curPos_pm > _PRTop_pm)
                    {
                        if (ghHeight_pm + pageRow_pm.Height <= this._PRBottom_pm - this._PRTop_pm)
                        {
                            _Pages_pm.AddPage(oPage_pm);
                            oPage_pm = new Page(oPage_pm.PageIndex + 1);
                            curPos_pm = _PRTop_pm;
                            if (ghHeight_pm > 0)
                            {
                                // The repeated headers go on the new page first, so the row is
                                // placed below them.
                                RepeatGroupHeader_pm(ref oPage_pm, ref curPos_pm);
                            }
                            pageRow_pm.Top = curPos_pm;
                            oPage_pm.SetPageRow(pageRow_pm);
                            curPos_pm += pageRow_pm.Height;
                            this._AddRowPageIndex_pm = oPage_pm.PageIndex;
                        }
                        else
                        {
                            this._AddRowPageIndex_pm = oPage_pm.PageIndex;
                            oPage_pm = SplitPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref pageRow_pm, ref oPage_pm, false, ghHeight_pm);
                        }
                    }
                    else
                    {
                        this._AddRowPageIndex_pm = oPage_pm.PageIndex;
                        oPage_pm = SplitPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref pageRow_pm, ref oPage_pm, false, ghHeight_pm);
                    }
                }
                else
                {
                    this._AddRowPageIndex_pm = oPage_pm.PageIndex;
                    oPage_pm = SplitPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref pageRow_pm, ref oPage_pm, false, ghHeight_pm);
                }
            }
            else
            {
                // A page that is still empty gets the repeated headers before its first row, and
                // the row's Top is moved below them.
                if (ghHeight_pm > 0)
                {
                    RepeatGroupHeader_pm(ref oPage_pm, ref curPos_pm);
                    pageRow_pm.Top = curPos_pm;
                }
                this._AddRowPageIndex_pm = oPage_pm.PageIndex;
                curPos_pm += pageRow_pm.Height;
                oPage_pm.SetPageRow(pageRow_pm);
            }
            return oPage_pm;
        }

        private void RepeatGroupHeader_pm(ref Page page_pm, ref float curPos_pm)
        {
            // Headers are repeated only on a page with no rows yet. They are repeated only if at
            // least minCutHeight of content space is left below them; for example, 1.5 + 0.6 + 0.4
            // <= 9.5.
            if (page_pm.CountPageRow == 0 &&
                curPos_pm + this.groupRepeatList.GetHeight() + this.minCutHeight <= this._PRBottom_pm)
            {
                PageRow item_pm;
                for (int i = 0; i < this.groupRepeatList.Size; i++)
                {
                    item_pm = this.groupRepeatList[i];
                    if (item_pm != null)
                    {
                        page_pm.SetPageRow(item_pm.Clone(curPos_pm));
                        curPos_pm += item_pm.Height;
                    }
                }
            }
        }

        private Page SplitPageRow_pm(ref mainPageRow mPageRow_pm, ref float curPos_pm, ref PageRow pageRow_pm,
            ref Page page_pm, bool IsPrintAtBottom_pm, float heightRepeatGH_pm)
        {
            bool split = false;
            PageRow newPageRow = null;

            PageRow oPageRow_pm = pageRow_pm;
            Page oPage_pm = page_pm;
            // When headers are repeated, each continuation piece starts below them. A report
            // header printed before the page header starts at the top margin, and every other row
            // starts at the top of the content area.
            float startPoint = heightRepeatGH_pm > 0 ? this._PRTop_pm + heightRepeatGH_pm :
                (pageRow_pm.Type == SectionType.ReportHeader)
                && (pageRow_pm.Info.RH.PrintBeforePageHeader == true)
                ? _mTop_pm : _PRTop_pm;

            // Each pass cuts the row at the bottom of the content area, closes the page and opens
            // the next one. The loop ends once the remaining piece fits from startPoint.
            while (!split)
            {
                _docHelper_pm.SplitPageRow(ref mPageRow_pm, ref oPageRow_pm, out newPageRow, startPoint,
                    _PRBottom_pm);

                oPage_pm.SetPageRow(oPageRow_pm);
                _Pages_pm.AddPage(oPage_pm);
                oPage_pm = new Page(oPage_pm.PageIndex + 1);
                if (heightRepeatGH_pm > 0)
                {
                    float y = _PRTop_pm;
                    RepeatGroupHeader_pm(ref oPage_pm, ref y);
                }
                if (startPoint + newPageRow.Height <= _PRBottom_pm)
                {
                    split = true;
                }
                else
                {
                    oPageRow_pm = newPageRow;
                }
            }

            // For print-at-bottom, the last piece is pinned to the bottom. curPos is set to the
            // bottom, so anything that follows goes to a new page.
            if (IsPrintAtBottom_pm)
            {
                newPageRow.Top = _PRBottom_pm - newPageRow.Height;
                curPos_pm = _PRBottom_pm;
            }
            else
            {
                curPos_pm = startPoint + newPageRow.Height;
            }

            oPage_pm.SetPageRow(newPageRow);

            return oPage_pm;
        }

        private Page PrintAtBottom_pm(ref mainPageRow mPageRow_pm,
            ref float curPos_pm, ref PageRow pagerow_pm, ref Page page_pm, bool KeepTogether_pm)
        {
            Page oPage_pm = page_pm;
            // A print-at-bottom row is always anchored so its bottom meets _PRBottom_pm. If it
            // does not fit below curPos, it moves whole to a new page when kept together and no
            // taller than the content area, and is split otherwise.
            if (curPos_pm + pagerow_pm.Height > _PRBottom_pm)
            {
                if (KeepTogether_pm && pagerow_pm.Height <= _PRBottom_pm - _PRTop_pm)
                {
                    _Pages_pm.AddPage(oPage_pm);
                    oPage_pm = new Page(oPage_pm.PageIndex + 1);
                    pagerow_pm.Top = _PRBottom_pm - pagerow_pm.Height;
                    oPage_pm.SetPageRow(pagerow_pm);
                    curPos_pm = _PRBottom_pm;
                }
                else
                {
                    oPage_pm = SplitPageRow_pm(ref mPageRow_pm, ref curPos_pm, ref pagerow_pm, ref oPage_pm, true, 0);
                }
            }
            else
            {
                pagerow_pm.Top = _PRBottom_pm - pagerow_pm.Height;
                oPage_pm.SetPageRow(pagerow_pm);
                curPos_pm = _PRBottom_pm;
            }
            return oPage_pm;
        }
        #endregion



		#endregion
        #region Printing and Export Methods
        public void Print()
        {
            this.Print(null);
        }

        public void Print(PrintDialog dialog)
        {
            this._printDocEx_pm.SetPrinter(false);
            // Rows are drawn with the margins already added through _mLeft_pm and _mTop_pm, so the
            // origin must be the page corner.
            if (_printDocEx_pm.OriginAtMargins == true)
            {
                _printDocEx_pm.OriginAtMargins = false;
            }
            if (_Report_pm.MaxPages > 0L && _printDocEx_pm.Installed)
            {
                if (dialog != null)
                {
                    dialog.Document = this._printDocEx_pm;
                    if (_Report_pm.MaxPages > 1)
                    {
                        dialog.AllowSomePages = true;
                    }
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // The roll paper size is applied again after the dialog, which may change
                        // the printer.
                        if (this._Report_pm.UseRollPaper)
                        {
                            this._printDocEx_pm.SetPrinter(true);
                        }
                        _printDocEx_pm.Print();
                    }
                }
                else
                {
                    _printDocEx_pm.Print();
                }
            }
            return;
        }

        public void PrintPage(Graphics g, int pageIndex, float top)
        {
            RectangleF bounds = RectangleF.Empty;
            float left_pm = _mLeft_pm;
            WaterMark waterMark_pm = this.Report.WaterMark;
            // Display units are pixels at 96 per inch, scaled by the DPI factor. Other units use
            // the layout's inches directly.
            if (g.PageUnit == GraphicsUnit.Display)
            {
                left_pm *= 96;
                float scaleDpi_pm = obtaDexGraphics_zm.GetScaleDpi();
                float reportWidth_pm = _ReportWidth_pm * 96 * scaleDpi_pm;
                bounds = new RectangleF(
                    _mLeft_pm * 96 * scaleDpi_pm,
                    _mTop_pm * 96 * scaleDpi_pm,
                    (_mRight_pm - _mLeft_pm) * 96 * scaleDpi_pm,
                    (_mBottom_pm - _mTop_pm) * 96 * scaleDpi_pm);

                // The watermark area is never wider than the report.
                if (reportWidth_pm < bounds.Width)
                    bounds.Width = reportWidth_pm;
            }
            else
            {
                bounds = new RectangleF(_mLeft_pm, _mTop_pm, _mRight_pm - _mLeft_pm, _mBottom_pm - _mTop_pm);
                if (_ReportWidth_pm < bounds.Width)
                    bounds.Width = _ReportWidth_pm;
            }

            Page eachpage_pm = this.Pages.GetPage(pageIndex);
            // A watermark that is not an overlay is drawn first, under the rows. An overlay
            // watermark is drawn last, over them.
            if (eachpage_pm.showWaterMark && waterMark_pm != null && waterMark_pm.Visible 
                && !waterMark_pm.IsOverlay)
            {
                waterMark_pm.Render(g, bounds);
            }
            if (eachpage_pm.PageHeaderRow != null)
            {
                float last_pm = 0;
                PrintRow_pm(g, eachpage_pm.PageHeaderRow, top, left_pm, ref last_pm, true);
            }
            PrintPageDataRows_pm(g, eachpage_pm, top);
            if (eachpage_pm.PageFooterRow != null)
            {
                float last_pm = 0;
                PrintRow_pm(g, eachpage_pm.PageFooterRow, top, left_pm, ref last_pm, true);
            }

            if (eachpage_pm.showWaterMark && waterMark_pm != null && waterMark_pm.Visible
                && waterMark_pm.IsOverlay)
            {
                waterMark_pm.Render(g, bounds);
            }
            return;
        }

        private void PrintPageDataRows_pm(Graphics g, Page page_pm, float top_pm)
        {
            float left_pm = _mLeft_pm;
            if (g.PageUnit == GraphicsUnit.Display)
            {
                left_pm *= 96;
            }

            float lastRowY_pm = 0;

            foreach (PageRow row_pm in page_pm.PageRows)
            {
                PrintRow_pm(g, row_pm, top_pm, left_pm, ref lastRowY_pm, true);
            }
        }

        private void PrintSR_pm(ref Graphics g, ref PageSRField SRField_pm, RectangleF bound_pm)
        {
            Region oldClip_pm = g.Clip;
            g.IntersectClip(new Region(bound_pm));

            float lastRowY_pm = 0;
            foreach (PageRow row_pm in SRField_pm.pageRows)
            {
                // Subreport rows use the already-scaled bound, so scaleXY is false.
                PrintRow_pm(g, row_pm, bound_pm.Top, bound_pm.Left, ref lastRowY_pm, false);
            }
            g.Clip = oldClip_pm;
        }

        private void PrintRow_pm(Graphics g, PageRow pagerow_pm, float top_pm, float left_pm, ref float lastRowY, bool scaleXY_pm)
        {
            float scaleDpi_pm = obtaDexGraphics_zm.GetScaleDpi();
            RectangleF rectF_pm1;
            RectangleF rectF_pm2;
            RectangleF rectF_pm3;
            Region preClip_pm = g.Clip;
            Section section_pm = pagerow_pm.Info.S;

            sc.SetContext(pagerow_pm);
            // OnPrint runs before the visibility check, so a handler can hide the section or row.
            if (!section_pm.CallOnPrint(sc) && _sEngine_pm.IsNew)
            {
                object[] param_pm = new object[] { sc, EventArgs.Empty };
                _sEngine_pm.Invoke(section_pm.Name, Methods.OnPrint, param_pm);
            }

            if (section_pm.Visible == false || pagerow_pm.Visible == false)
                return;


            float lastY_pm = lastRowY;
            if (g.PageUnit == GraphicsUnit.Display)
            {
                rectF_pm3 = new RectangleF(
                    left_pm * (scaleXY_pm ? scaleDpi_pm : 1f),
                    top_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + pagerow_pm.Top * 96 * scaleDpi_pm,
                    _ReportWidth_pm * 96 * scaleDpi_pm,
                    pagerow_pm.Height * 96 * scaleDpi_pm);
                rectF_pm2 = rectF_pm3;
                InflateRect_pm(ref rectF_pm2, 0.25f);
            }
            else
            {
                rectF_pm3 = new RectangleF(left_pm, top_pm + pagerow_pm.Top, _ReportWidth_pm, pagerow_pm.Height);
                rectF_pm2 = rectF_pm3;
                InflateRect_pm(ref rectF_pm2, 0.01f);
            }
            lastRowY = rectF_pm3.Bottom;

            if (pagerow_pm.BackColor != System.Drawing.Color.Transparent)
            {
                using (SolidBrush brush = new SolidBrush(pagerow_pm.BackColor))
                {
                    g.FillRectangle(brush, rectF_pm3);
                }
            }

            #region Handle CrossSection Fields:
            //Render cross section at Bottom
            if (pagerow_pm.CrossSectionFields != null
                && 0 < pagerow_pm.CrossSectionFields.Count)
            {
                CrossSectionField csField = null;

                // When a print-at-bottom row sits below a gap, bottom-anchored cross-section parts
                // and cross-section lines are stretched up to the previous row's bottom, so they
                // span the gap.
                bool moveFlag_pm = (pagerow_pm.Info.PrintAtBottom && (rectF_pm3.Y - lastY_pm) > 0);

                foreach (PageField pField_pm in pagerow_pm.CrossSectionFields)
                {
                    if (pField_pm.visible == false)
                        continue;

                    csField = pField_pm as CrossSectionField;

                    float height = csField.Height;
                    CrossSectionVertex_zm v_pm = csField.Info.Vertex;
                    if (v_pm == CrossSectionVertex_zm.Bottom || v_pm == CrossSectionVertex_zm.None)
                    {
                        height = pagerow_pm.Height - csField.Y;
                    }

                    if (g.PageUnit == GraphicsUnit.Display)
                    {
                        rectF_pm1 = new RectangleF(
                            left_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + csField.X * 96 * scaleDpi_pm,
                            top_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + (pagerow_pm.Top + csField.Y) * 96 * scaleDpi_pm,
                            csField.Width * 96 * scaleDpi_pm,
                            height * 96 * scaleDpi_pm);
                    }
                    else
                    {
                        rectF_pm1 = new RectangleF(left_pm + csField.X,
                            top_pm + (pagerow_pm.Top + csField.Y),
                            csField.Width,
                            height);
                    }

                    if (moveFlag_pm)
                    {
                        if (v_pm == CrossSectionVertex_zm.Bottom || csField.Type == ControlType.CrossSectionLine)
                        {
                            float deltaY_pm = rectF_pm1.Y - lastY_pm;
                            rectF_pm1.Y = lastY_pm;
                            rectF_pm1.Height += deltaY_pm;
                        }
                    }

                    CrossSectionField.Render(g, csField, rectF_pm1);
                }
            }
            #endregion

            // Cross-section parts are drawn before this clip, so they may extend beyond the row.
            // Fields are clipped to the slightly inflated row.
            g.IntersectClip(new Region(rectF_pm2));


            foreach (PageField pField_pm in pagerow_pm.PFields)
            {
                if (pField_pm.visible == false)
                    continue;
                ControlType type_pm = pField_pm.Type;
                if (type_pm == ControlType.SubReport)
                {
                    PageSRField SRf_pm = (PageSRField)pField_pm;
                    obtaDexSubReport SR_pm = SRf_pm.FieldSR.SR;

                    if (g.PageUnit == GraphicsUnit.Display)
                    {
                        rectF_pm1 = new RectangleF(
                            left_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + SRf_pm.X * 96 * scaleDpi_pm,
                            top_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + (pagerow_pm.Top + SRf_pm.Y) * 96 * scaleDpi_pm,
                            SR_pm.Width * 96 * scaleDpi_pm,
                            SRf_pm.Height * 96 * scaleDpi_pm);
                    }
                    else
                    {
                        rectF_pm1 = new RectangleF(left_pm + SRf_pm.X,
                            top_pm + (pagerow_pm.Top + SRf_pm.Y),
                            SR_pm.Width,
                            SRf_pm.Height);
                    }

                    // The subreport draws its own frame, then its rows clipped to its bounds.
                    SR_pm.Render_zm(g, rectF_pm1);

                    PrintSR_pm(ref g, ref SRf_pm, rectF_pm1);
                }
                else
                {
                    if (g.PageUnit == GraphicsUnit.Display)
                    {
                        rectF_pm1 = new RectangleF(
                            left_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + pField_pm.X * 96 * scaleDpi_pm,
                            top_pm * (scaleXY_pm ? scaleDpi_pm : 1f) + (pagerow_pm.Top + pField_pm.Y) * 96 * scaleDpi_pm,
                            pField_pm.Width * 96 * scaleDpi_pm,
                            pField_pm.Height * 96 * scaleDpi_pm);
                    }
                    else
                    {
                        rectF_pm1 = new RectangleF(left_pm + pField_pm.X,
                            top_pm + (pagerow_pm.Top + pField_pm.Y),
                            pField_pm.Width,
                            pField_pm.Height);
                    }


                    if (type_pm == ControlType.TextBox)
                    {
                        TextBoxField.Render(g, (TextBoxField)pField_pm, rectF_pm1);
                    }
                    else if (type_pm == ControlType.Label)
                    {
                        LabelField.Render(g, (LabelField)pField_pm, rectF_pm1);
                    }
                    else if (type_pm == ControlType.Line)
                    {
                        LineField.Render(g, (LineField)pField_pm, top_pm, left_pm, pagerow_pm.Top, scaleXY_pm);
                    }
                    else if (type_pm == ControlType.Picture)
                    {
                        PictureField.Render(g, (PictureField)pField_pm, rectF_pm1);
                    }
                    else if (type_pm == ControlType.CheckBox)
                    {
                        CheckBoxField.Render(g, (CheckBoxField)pField_pm, rectF_pm1);
                    }
                    else if (type_pm == ControlType.Shape)
                    {
                        ShapeField.Render(g, (ShapeField)pField_pm, rectF_pm1);
                    }
                    else if (type_pm == ControlType.RichTextField)
                    {
                        RichTextField.Render(g, (RichTextField)pField_pm, rectF_pm1, true, true);
                    }
                    else if (type_pm == ControlType.Barcode)
                    {
                        BarcodeField.Render(g, (BarcodeField)pField_pm, rectF_pm1);
                    }
                    else if (type_pm == ControlType.Chart)
                    {
                        ChartField.Render(g, (ChartField)pField_pm, rectF_pm1);
                    }
                }
            }
            g.Clip = preClip_pm;
        }

        private void InflateRect_pm(ref RectangleF rectF_pm, float del_pm)
        {
            rectF_pm.X -= del_pm;
            // This grows the rectangle by del on each side horizontally and by 2*del above,
            // keeping the bottom; for example, 0.25 adds 0.5 pixels above and none below.
            rectF_pm.Y -= (2 * del_pm);
            rectF_pm.Width += (2 * del_pm);
            rectF_pm.Height += (2 * del_pm);
        }

        public bool Find(string text, ref int pageno)
        {
            FindInfo info = new FindInfo();
            info.Text = text;

            // The search starts at pageno. If nothing is found there and pageno is not 1, it
            // restarts from the first page.
            if (pageno >= 1 && pageno <= _Report_pm.MaxPages)
            {
                info.page = this._Pages_pm.GetPage(pageno - 1);
                if (this.Find(info))
                {
                    pageno = info.page.PageIndex;
                    return true;
                }
                else if (pageno == 1)
                {
                    return false;
                }

                info.page = _Pages_pm.GetPage(0);
                if (this.Find(info))
                {
                    pageno = info.page.PageIndex;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            info.page = this._Pages_pm.GetPage(0);
            if (this.Find(info))
            {
                pageno = info.page.PageIndex;
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Find(FindInfo findInfo)
        {
            this._IsSetFmSR_pm = false;
            int pageIndex_pm = findInfo.page.PageIndex - 1;
            int pageCount_pm = 0;
            int rowIndex_pm = -1;
            int step_pm = findInfo.Step;
            bool IsSet_IDX_Field_pm = false;

            // When resuming from a previous hit, the search first continues inside that hit's
            // subreport, then in each enclosing subreport, and then moves one field forward or
            // back.
            if (findInfo.Row.PdRow != null && findInfo.Field != null)
            {
                ControlType type_pm = findInfo.Field.PF.Type;

                rowIndex_pm = findInfo.Field.IDX;
                if (type_pm == ControlType.SubReport)
                {
                    bool canStep_pm = false;

                    FindSRInfo FSr_pm = (FindSRInfo)findInfo.Field;
                    RectangleF bound_pm = findInfo.Bound;
                    FindFieldInfo rValue_pm = this.FindSRField_pm(FSr_pm, findInfo, ref bound_pm, true);
                    if (rValue_pm != null)
                    {
                        findInfo.SetBound(bound_pm);
                        findInfo.Field = rValue_pm;
                        return true;
                    }

                    if (FSr_pm.Parent != null)
                        canStep_pm = true;
                    while (canStep_pm)
                    {
                        FSr_pm = FSr_pm.Parent;
                        rValue_pm = FindSRField_pm(FSr_pm, findInfo, ref bound_pm, true);
                        if (rValue_pm != null)
                        {
                            findInfo.SetBound(bound_pm);
                            findInfo.Field = rValue_pm;
                            return true;
                        }
                        if (FSr_pm.Parent != null)
                            canStep_pm = true;
                        else
                            canStep_pm = false;

                    }

                }
                if (step_pm == 1)
                    rowIndex_pm += 1;
                else
                    rowIndex_pm += -1;

                IsSet_IDX_Field_pm = true;
            }

            if (step_pm == 1)
            {
                if (this.FindPage_pm(rowIndex_pm, ref IsSet_IDX_Field_pm, ref findInfo))
                    return true;

                ++pageIndex_pm;

                pageCount_pm = Pages.Count;
                rowIndex_pm = -1;

                // A forward search goes to the last page, and a backward search goes to the first.
                // Neither wraps around.
                for (int i = pageIndex_pm; i < pageCount_pm; ++i)
                {
                    findInfo.page = this._Pages_pm.GetPage(i);
                    if (this.FindPage_pm(rowIndex_pm, ref IsSet_IDX_Field_pm, ref findInfo))
                        return true;
                }
            }
            else
            {
                if (this.FindPage_pm(rowIndex_pm, ref IsSet_IDX_Field_pm, ref findInfo))
                    return true;
                --pageIndex_pm;

                pageCount_pm = 0;
                rowIndex_pm = -1;

                for (int i = pageIndex_pm; i >= pageCount_pm; --i)
                {
                    findInfo.page = this._Pages_pm.GetPage(i);
                    if (this.FindPage_pm(rowIndex_pm, ref IsSet_IDX_Field_pm, ref findInfo))
                        return true;
                }
            }
            // A failed search clears the position, so the next search starts fresh.
            findInfo.page = null;
            findInfo.Row.PdRow = null;
            findInfo.Row.IDX = -1;
            findInfo.Field = null;
            return false;
        }

        private bool FindPage_pm(int From_IDX_Field_pm, ref bool IsSet_IDX_Field_pm,
            ref FindInfo FM_pm)
        {
            FindFieldInfo field_pm = null;
            PageRow row_pm = null;
            SectionType type_pm;
            int index_pm = -1;


            RectangleF RectF_pm = new RectangleF();
            float left_pm = _mLeft_pm * 96;
            int step_pm = FM_pm.Step;
            Page page_pm = FM_pm.page;

            if (FM_pm.Row.PdRow != null)
            {
                type_pm = FM_pm.Row.PdRow.Type;
                switch (type_pm)
                {
                    case SectionType.PageHeader:
                    case SectionType.ReportFooter:
                        index_pm = -1;
                        break;
                    default:
                        index_pm = FM_pm.Row.IDX;
                        break;
                }
            }
            else
            {
                // A search that does not resume starts at the page header going forward, or at the
                // page footer going backward.
                if (step_pm == 1)
                    type_pm = SectionType.PageHeader;
                else
                    type_pm = SectionType.PageFooter;
            }

            if (step_pm == 1)
            {
                // Going forward, -1 means the first field.
                if (From_IDX_Field_pm == -1)
                    From_IDX_Field_pm = 0;

                #region SecType == PageHeader/Detail/GroupHeader/GroupFooter/ReportHeader
                if (type_pm == SectionType.PageHeader)
                {
                    if (page_pm.PageHeaderRow != null)
                    {
                        row_pm = page_pm.PageHeaderRow;
                        field_pm = this.FindPdRow_pm(0, left_pm, row_pm, From_IDX_Field_pm, FM_pm, null, ref RectF_pm);
                        if (field_pm != null)
                            goto _FIND;
                    }
                    From_IDX_Field_pm = 0;
                }
                if (type_pm != SectionType.PageFooter)
                {
                    if (index_pm == -1)
                        index_pm = 0;

                    int count_pm = page_pm.CountPageRow;
                    for (int i = index_pm; i < count_pm; i++)
                    {
                        row_pm = page_pm.PageRows.Item(i);
                        field_pm = this.FindPdRow_pm(0, left_pm, row_pm, From_IDX_Field_pm, FM_pm, null, ref RectF_pm);
                        if (field_pm != null)
                        {
                            index_pm = i;
                            goto _FIND;
                        }
                        From_IDX_Field_pm = 0;
                    }
                    From_IDX_Field_pm = 0;
                }

                if (page_pm.PageFooterRow != null)
                {
                    row_pm = page_pm.PageFooterRow;
                    field_pm = this.FindPdRow_pm(0, left_pm, row_pm, From_IDX_Field_pm, FM_pm, null, ref RectF_pm);
                }

                #endregion
            }
            else
            {
                #region SecType == PageFooter/Detail/GroupHeader/GroupFooter/ReportHeader
                if (type_pm == SectionType.PageFooter)
                {
                    if (page_pm.PageFooterRow != null)
                    {
                        row_pm = page_pm.PageFooterRow;
                        // Going backward, -1 means the row's last field, unless the index was set
                        // by the resumed position. That flag is used once and then cleared.
                        if (From_IDX_Field_pm == -1 && !IsSet_IDX_Field_pm)
                            From_IDX_Field_pm = page_pm.PageFooterRow.PFields.Count - 1;

                        IsSet_IDX_Field_pm = false;
                        field_pm = this.FindPdRow_pm(0, left_pm, row_pm, From_IDX_Field_pm, FM_pm, null, ref RectF_pm);
                        if (field_pm != null)
                            goto _FIND;
                    }
                    From_IDX_Field_pm = -1;
                }
                if (type_pm != SectionType.PageHeader)
                {
                    if (index_pm == -1)
                        index_pm = page_pm.CountPageRow - 1;

                    for (int i = index_pm; i >= 0; i--)
                    {
                        row_pm = page_pm.PageRows.Item(i);
                        if (From_IDX_Field_pm == -1 && !IsSet_IDX_Field_pm)
                            From_IDX_Field_pm = row_pm.PFields.Count - 1;
                        IsSet_IDX_Field_pm = false;
                        field_pm = this.FindPdRow_pm(0, left_pm, row_pm, From_IDX_Field_pm, FM_pm, null, ref RectF_pm);
                        if (field_pm != null)
                        {
                            index_pm = i;
                            goto _FIND;
                        }
                        From_IDX_Field_pm = -1;
                    }
                    From_IDX_Field_pm = -1;
                }

                if (page_pm.PageHeaderRow != null)
                {
                    if (From_IDX_Field_pm == -1 && !IsSet_IDX_Field_pm)
                        From_IDX_Field_pm = page_pm.PageHeaderRow.PFields.Count - 1;

                    IsSet_IDX_Field_pm = false;

                    row_pm = page_pm.PageHeaderRow;
                    field_pm = this.FindPdRow_pm(0, left_pm, row_pm, From_IDX_Field_pm, FM_pm, null, ref RectF_pm);
                }

                #endregion
            }
        _FIND:

            if (field_pm != null)
            {
                FM_pm.Row.PdRow = row_pm;

                // Page header and report footer hits store no row index, so resuming re-enters
                // them by type.
                if (row_pm.Type == SectionType.PageHeader || row_pm.Type == SectionType.ReportFooter)
                {
                    FM_pm.Row.IDX = -1;
                }
                else
                {
                    FM_pm.Row.IDX = index_pm;
                }
                FM_pm.Field = field_pm;
                FM_pm.SetBound(RectF_pm);
                return true;
            }
            FM_pm.Row.PdRow = null;
            FM_pm.Row.IDX = -1;
            FM_pm.Field = null;
            FM_pm.Bound = RectangleF.Empty;
            return false;
        }

        private FindFieldInfo FindPdRow_pm(float top_pm, float left_pm, PageRow PdRow_pm,
            int From_IDX_Field_pm, FindInfo findInfo_pm, FindSRInfo FSr_pm, ref RectangleF RectF_pm)
        {
            string str_pm;
            BoundData db_pm;
            FindFieldInfo FIField_pm;

            int end_pm;
            bool go_pm = false;
            if (findInfo_pm.Step == 1)
            {
                end_pm = PdRow_pm.PFields.Count;
                go_pm = From_IDX_Field_pm < end_pm;
            }
            else
            {
                end_pm = 0;
                go_pm = From_IDX_Field_pm >= end_pm;
            }
            while (go_pm)
            {
                PageField pageField_pm = PdRow_pm.PFields[From_IDX_Field_pm];
                // Subreports are searched row by row. Rich text is never matched, and other field
                // types give an empty string, which never matches.
                if (pageField_pm.Type == ControlType.SubReport)
                {
                    FindSRInfo inFSr_pm = new FindSRInfo(FSr_pm);
                    inFSr_pm.PF = pageField_pm;
                    inFSr_pm.IDX = From_IDX_Field_pm;
                    inFSr_pm.Top = top_pm + (PdRow_pm.Top + pageField_pm.Y) * 96;
                    inFSr_pm.Left = left_pm + pageField_pm.X * 96;

                    FIField_pm = FindSRField_pm(inFSr_pm, findInfo_pm, ref RectF_pm, false);
                    if (FIField_pm != null)
                        return FIField_pm;
                }
                else if (pageField_pm.Type != ControlType.RichTextField)
                {
                    if (pageField_pm.Type == ControlType.Label)
                    {
                        str_pm = Convert.ToString(((LabelField)pageField_pm).Value);
                    }
                    else if (pageField_pm.Type == ControlType.TextBox)
                    {
                        TextBoxField tField_pm = (TextBoxField)pageField_pm;
                        str_pm = TextBoxInfo.GetString(tField_pm.Value, tField_pm.Info.OutputFormat);
                    }
                    else
                    {
                        str_pm = "";
                    }
                    if (str_pm.Length > 0 && IsMatch_pm(str_pm, findInfo_pm))
                    {
                        db_pm = pageField_pm.bounddata;
                        // Bounds are returned in pixels at 96 per inch.
                        RectF_pm = new RectangleF(
                            left_pm + db_pm.X * 96,
                            top_pm + (db_pm.Y + PdRow_pm.Top) * 96,
                            db_pm.Width * 96,
                            db_pm.Height * 96);

                        FIField_pm = new FindFieldInfo();
                        FIField_pm.IDX = From_IDX_Field_pm;
                        FIField_pm.PF = pageField_pm;
                        return FIField_pm;
                    }
                }
                From_IDX_Field_pm += findInfo_pm.Step;

                if (findInfo_pm.Step == 1)
                {
                    if (From_IDX_Field_pm < end_pm)
                        go_pm = true;
                    else
                        go_pm = false;

                }
                else
                {
                    if (From_IDX_Field_pm >= end_pm)
                        go_pm = true;
                    else
                        go_pm = false;
                }
            }
            RectF_pm = Rectangle.Empty;
            return null;
        }

        private bool IsMatch_pm(string strInput_pm, FindInfo findInfo_pm)
        {
            if (findInfo_pm.IsMatchWhole)
            {
                if (string.Compare(strInput_pm, findInfo_pm.Text, !findInfo_pm.IsMatchCase) == 0)
                    return true;

                return false;
            }
            else if (findInfo_pm.IsMatchCase)
            {
                return System.Text.RegularExpressions.Regex.IsMatch
                    (strInput_pm, System.Text.RegularExpressions.Regex.Escape(findInfo_pm.Text), System.Text.RegularExpressions.RegexOptions.None);
            }
            else
            {
                return System.Text.RegularExpressions.Regex.IsMatch
                    (strInput_pm, System.Text.RegularExpressions.Regex.Escape(findInfo_pm.Text), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
        }

        private FindFieldInfo FindSRField_pm(FindSRInfo FSr_pm, FindInfo findInfo_pm, ref RectangleF RectF_pm,
            bool IsSet_IDX_Row_pm)
        {
            FindFieldInfo field_pm = null;
            int last_pm = -1;
            int index_pm = -1;
            int indexField_pm = -1;
            bool go_pm = false;
            PageSRField SRf_pm = (PageSRField)FSr_pm.PF;
            PageRow prow_pm = null;

            // A resumed subreport continues from its stored row and the field after or before the
            // last hit. A new one starts at its first or last row.
            if (IsSet_IDX_Row_pm)
            {
                index_pm = FSr_pm.Row.IDX;
            }
            else
            {
                if (findInfo_pm.Step == 1)
                {
                    index_pm = 0;
                }
                else
                {
                    index_pm = SRf_pm.pageRows.Count - 1;
                }
            }
            if (findInfo_pm.Step == 1)
            {
                last_pm = SRf_pm.pageRows.Count;
                if (index_pm < last_pm)
                {
                    go_pm = true;
                    prow_pm = SRf_pm.pageRows.Item(index_pm);

                    if (FSr_pm.Field != null)
                    {
                        indexField_pm = FSr_pm.Field.IDX + 1;
                    }
                    else
                    {
                        indexField_pm = 0;
                    }
                }
            }
            else
            {
                last_pm = 0;
                if (index_pm >= last_pm)
                {
                    go_pm = true;
                    prow_pm = SRf_pm.pageRows.Item(index_pm);
                    if (FSr_pm.Field != null)
                    {
                        indexField_pm = FSr_pm.Field.IDX - 1;
                    }
                    else
                    {
                        indexField_pm = prow_pm.PFields.Count - 1;
                    }
                }
            }
            while (go_pm)
            {
                field_pm = FindPdRow_pm(FSr_pm.Top, FSr_pm.Left, prow_pm,
                    indexField_pm, findInfo_pm, FSr_pm, ref RectF_pm);
                if (field_pm != null)
                    break;

                index_pm += findInfo_pm.Step;

                if (findInfo_pm.Step == 1)
                {
                    if (index_pm < last_pm)
                    {
                        go_pm = true;
                        prow_pm = SRf_pm.pageRows.Item(index_pm);
                        indexField_pm = 0;
                    }
                    else
                    {
                        go_pm = false;
                    }
                }
                else
                {
                    if (index_pm >= last_pm)
                    {
                        go_pm = true;
                        prow_pm = SRf_pm.pageRows.Item(index_pm);
                        indexField_pm = prow_pm.PFields.Count - 1;
                    }
                    else
                    {
                        go_pm = false;
                    }
                }
            }
            if (field_pm != null)
            {
                // The innermost subreport to find a hit returns its own FindSRInfo with the hit's
                // pixel bounds. Each enclosing level then records the row, the index and the inner
                // result, which builds the chain that the next resumed search walks back through.
                if (!this._IsSetFmSR_pm)
                {
                    this._IsSetFmSR_pm = true;
                    FSr_pm.Row.PdRow = prow_pm;
                    FSr_pm.Row.IDX = index_pm;
                    FSr_pm.Field = field_pm;
                    BoundData bd_pm = field_pm.PF.bounddata;
                    RectF_pm = new RectangleF(
                        FSr_pm.Left + bd_pm.X * 96,
                        FSr_pm.Top + (bd_pm.Y + prow_pm.Top) * 96,
                            bd_pm.Width * 96,
                        bd_pm.Height * 96);
                    return FSr_pm;
                }
                else
                {
                    FSr_pm.Row.PdRow = prow_pm;
                    FSr_pm.Row.IDX = index_pm;
                    FSr_pm.Field = field_pm;

                    return field_pm;
                }
            }
            return field_pm;
        }
		#endregion

        private void Dispose_pm()
        {
            // This runs at the end of every Generate. Group fields are cleared, and the graphics
            // object is released.
            GroupFields = null;
            if (null != g) g.Dispose();
            g = null;
        }
    }
}
