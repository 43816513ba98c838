/*
 * Lays out an embedded subreport as a flat list of page rows, then splits that list across pages
 * and joins it back. FieldSR ties a subreport control to its report, sections, script engine and
 * data manager. RenderSR.Render first calls FieldSR.ReportInitilaize, then walks the section rows
 * in order, fetching data rows and adding header, detail and footer rows to PageSRField.pageRows
 * while summing their heights. SplitSRField moves the rows past a cut position into a new
 * PageSRField whose Parent is the original, and AddSRField appends that continuation's rows back
 * onto its Parent.
 */
using System;
using System.Windows.Forms;
namespace DataReports
{   
	/// <summary>
	/// Per-subreport state read by Render, SplitSRField and AddSRField; Render walks mPageRows, and
	/// GetMainPageRow_pm looks up mPageRows and the four header and footer rows.
	/// </summary>
	internal class FieldSR
	{

		private DataManager _dataManager_pm;
		/// <summary>
		/// True only when the latest ReportInitilaize rebuilt the report state; Render then calls
		/// Hfx.SetPageRows before laying out rows.
		/// </summary>
		private bool _setPageRows_pm;
		 
		internal SectionCollection  Sections;
		/// <summary>
		/// Left null by the constructor; when it is null or empty, Render's detail loop skips the
		/// group-break check.
		/// </summary>
		internal GroupField[] GroupFields;
		internal obtaDexReport Report;

		internal ScriptEngine sEngine;

		internal obtaDexSubReport SR;

		internal mainPageRows mPageRows;
		internal mainPageRow mReportHeader;
		internal mainPageRow mReportFooter;
		internal mainPageRow mPageHeader;
        internal mainPageRow mPageFooter;

        /// <summary>
        /// Only records the subreport; the report, sections, engine and data manager stay unset
        /// until ReportInitilaize runs.
        /// </summary>
        internal FieldSR(ref obtaDexSubReport sr)
        {
 
            this.GroupFields =	null;
            this.SR = sr;
        }

		internal bool SetPageRows
		{
			get
			{
				return this._setPageRows_pm;
			}
		}

        /// <summary>
        /// EOF, DataIndex and Fields read through the data manager, so IsValidDataManager must be
        /// true first; Render checks it before reaching any of them.
        /// </summary>
        internal bool EOF
        {
            get
            {
                return this._dataManager_pm.EOF;
            }
        }

        internal int DataIndex
        {
            get
            {
                return this._dataManager_pm.RowIndex;
            }
        }

        internal FieldsCollection Fields
        {
            get
            {
                return this._dataManager_pm.Fields;
            }
        }

        internal bool IsValidDataManager
        {
            get
            {
                if (this._dataManager_pm != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Must run before any data access, and Render calls it at the start of every render; it
        /// rebuilds the cached report state only when needed, then reinitializes data on every
        /// call.
        /// </summary>
        internal void ReportInitilaize()
        {
            // Cleared on every call, so SetPageRows reports only whether this call did a rebuild.
            this._setPageRows_pm = false;
			
            // Rebuilds when no report is cached yet or the subreport now points at a different
            // report; the same report keeps its compiled script and sections.
            if (this.Report == null || (this.SR.Report != this.Report) )
            {
                // A subreport without a report gets an empty new report to work with.
                this.Report = this.SR.Report == null ? new obtaDexReport() : this.SR.Report;
                this.Sections = this.Report.Sections;
                this.mPageRows = new mainPageRows(this.Sections.Count);
				this.sEngine = new ScriptEngine();
                this.CompileScript_pm();
                this._setPageRows_pm = true;

				// Sections are renumbered 0, 1, 2… in collection order on each rebuild.
				int index = 0;

				foreach(object c in this.Report.Sections)				
				{
					((Section)c).index_zm = index++;
				}

				foreach(object c in this.Report.CrossSectionControls)
				{
					((obtaDexControl)c).ConvertToInch_zm();
				}
            }

            // The script's Start handler runs only when the report's own call returns false and
            // the engine reports IsNew; this check runs on every call, not only after a rebuild.
            if (!this.Report.CallReportStart() && this.sEngine.IsNew)
            {
                object[] param_pm = { this.Report, EventArgs.Empty };
                this.sEngine.Invoke("Report", Methods.Start, param_pm);
            }

            // The data manager is read after DataManager.SetNew and initialized on every call, so
            // each render starts its data from a fresh Initialize.
            DataManager.SetNew(this.Report, this.sEngine);
            this._dataManager_pm = this.Report.DataManager;
			
			if (this._dataManager_pm != null)
			{
				this._dataManager_pm.Initialize();
			}
        }

        /// <summary>
        /// Source is always assigned, but the language is set and Compile runs only when the engine
        /// reports the source valid.
        /// </summary>
        private void CompileScript_pm()
        {            
            this.sEngine.Source = this.Report.Script;
			
			if (this.sEngine.IsValid())
			{
				this.sEngine.Language = this.Report.ScriptLanguage;
				this.sEngine.Compile(true);
			}
        }

        internal void DataFetch()
        {
            this._dataManager_pm.DataFetch();
        }

        /// <summary>
        /// Only raises the data manager's MoveBack flag; Render calls it after it has fetched a row
        /// that belongs to the next group.
        /// </summary>
        internal void MoveBack()
        {
            this._dataManager_pm.MoveBack = true;
        }

        internal void Reset()
        {
            this._dataManager_pm.Reset();
        }
    }

    /// <summary>
    /// Keeps a group's last seen value beside the live field, so that IsGroup can tell whether the
    /// current data row still belongs to the same group.
    /// </summary>
    internal class GroupField
    {
        internal object Value;
		
		private obtaDexField _field_pm;
        internal GroupField(ref obtaDexField field_pm)
        {
            this._field_pm =  field_pm;            
        }

		internal obtaDexField Field
		{
			get
			{
				return this._field_pm;
			}
		}

        /// <summary>
        /// Compares the stored Value with the field's current value as strings, ignoring case; a
        /// stored "ABC" against a current "abc" gives 0, so the row still counts as the same group.
        /// </summary>
        internal bool IsGroup
        {
            get
            {
                if ( string.Compare (Convert.ToString(this.Value),Convert.ToString(this._field_pm.Value),true) == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        internal void SetValue()
        {
            this.Value = this._field_pm.Value;
        }

        /// <summary>
        /// The copy shares the same field but starts with Value unset, so it needs its own SetValue
        /// before IsGroup means anything.
        /// </summary>
        internal GroupField Clone()
        {
            return new GroupField(ref this._field_pm);
            
        }
    }	

    /// <summary>
    /// A subreport placed on a page: pageRows holds its rendered rows with Tops relative to the
    /// field, and a field made by SplitSRField has IsSplit set and Parent pointing at the field it
    /// was cut from.
    /// </summary>
    internal class PageSRField:PageField
    {
		internal FieldSR FieldSR;
        internal bool IsSplit;
        internal PageSRField Parent;
        internal PageRowCollection pageRows;
        
		/// <summary>
		/// Used by the GetNew copies, which then share the source's FieldSR rather than creating
		/// one.
		/// </summary>
		internal PageSRField()
		{
			this.pageRows = new PageRowCollection();
		}

        /// <summary>
        /// Casts the control to obtaDexSubReport, so c must be one; each field built this way gets
        /// its own FieldSR.
        /// </summary>
        internal PageSRField(ref obtaDexControl c):base (ref c)
        {
            obtaDexSubReport sr = (obtaDexSubReport)c;
            this.pageRows = new PageRowCollection();
			this.FieldSR = new FieldSR(ref sr);
        }

        /// <summary>
        /// Builds a page copy that shares the template's control and FieldSR but takes its
        /// visibility and border from the subreport's current values.
        /// </summary>
        internal static PageSRField GetNew(ref mainPageField mPField, int colIdx_pm)
        {
            PageSRField srfield_pm = mPField.srField;
            PropertiesChanged pypchanged_pm = mPField.propertieschanged;
            obtaDexSubReport Psr_pm = srfield_pm.FieldSR.SR;

            PageSRField new_srf_pm = new PageSRField();
						
            new_srf_pm.control = srfield_pm.control;
            new_srf_pm.visible = Psr_pm.Visible;
            new_srf_pm.border = Psr_pm.Border;
            new_srf_pm.FieldSR = srfield_pm.FieldSR;
            
            // A changed bound rebuilds the box from the subreport's current Left, Top, Width and
            // Height; otherwise a column index above 0 takes that column's stored bounds when they
            // exist, and column 0 always reuses the template's bounds.
            if (pypchanged_pm.Bound != BoundChanged.None )
            {
                new_srf_pm.bounddata = new BoundData(Psr_pm.Left, Psr_pm.Top, Psr_pm.Width, Psr_pm.Height, true);
            }
            else
            {
				new_srf_pm.bounddata = 
                    colIdx_pm > 0 && mPField.colBoundData != null ? 
                    mPField.colBoundData[colIdx_pm] : srfield_pm.bounddata;
            }

            return new_srf_pm;
        }
		
		/// <summary>
		/// Copies a field with fresh bounds taken from its current X, Y, Width and Height;
		/// SplitSRField uses it to start the continuation field.
		/// </summary>
		internal static PageSRField GetNew(ref PageSRField srField_pm)
		{
			obtaDexSubReport Psr_pm = srField_pm.FieldSR.SR;

			PageSRField new_srf_pm = new PageSRField();
						
			new_srf_pm.control = srField_pm.control;
			new_srf_pm.visible = Psr_pm.Visible;
			new_srf_pm.border = Psr_pm.Border;
			new_srf_pm.FieldSR = srField_pm.FieldSR;
			new_srf_pm.bounddata = new BoundData(srField_pm.X, srField_pm.Y, srField_pm.Width, srField_pm.Height, true);
			
			return new_srf_pm;
		}

        /// <summary>
        /// Linear search that returns the first page row of the given section type, or null when
        /// none matches.
        /// </summary>
        internal PageRow GetPdRow(SectionType sType_pm)
		{
			for (int index_pm = 0 ; index_pm < this.pageRows.Count ; index_pm++)
			{
				PageRow row = this.pageRows.Item(index_pm);
				if (sType_pm == row.Type)
				{
					return row;
				}
			}
			return null;
		}
    }

    /// <summary>
    /// Turns a subreport into page rows (Render) and moves those rows between page fields when the
    /// subreport crosses a page (SplitSRField, AddSRField).
    /// </summary>
    internal class RenderSR
    {
        private ProcessText_zm _processText_pm;
        internal RenderSR(ProcessText_zm txtProcessor_pm)
        {
            this._processText_pm = txtProcessor_pm;
        }

        /// <summary>
        /// Each emitted row is placed at currTop, the running sum of the heights already added, and
        /// rowHeight totals the same heights so the field can grow or shrink at the end; the report
        /// End event fires even when there is no data manager.
        /// </summary>
        internal void Render(ref PageSRField PSR_pm)
        {
	        DocHelper Hfx = new DocHelper(this._processText_pm);
	        mainPageRow mPRow = null; //current row taken from "mPageRows"
	        PageRow LastRow = null; //PageRow being used for reference

	        SectionInfo sInfo;
	        int dataIndex = 0; //To store the current data index (for GroupFooter)
	        bool eofReached = false;
	        float rowHeight = 0;
	        int rowsCount = 0, rowIndex= 0;
	        float currTop = 0; //For calculating top for grouprow


            FieldSR srfield_pm = PSR_pm.FieldSR;

            srfield_pm.ReportInitilaize();

            if (srfield_pm.IsValidDataManager)
            {
                if (srfield_pm.SetPageRows)
                {
                    // After a rebuild, the main page rows are recreated for this field before any
                    // section is read.
                    Hfx.SetPageRows(null, PSR_pm , true);
                }

                GroupField[] groupFields = srfield_pm.GroupFields;

	            //AddHeader		//Report Header
                mPRow = srfield_pm.mReportHeader;
	            if (mPRow != null)
	            {
		            sInfo = mPRow.PRow.Info;

                    // Every section follows the same pattern: its own Initialize call runs first,
                    // the script handler runs only if that returns false and the engine reports
                    // IsNew, and a row is emitted only when the section is then visible.
                    if (!sInfo.RH.CallInitialize() && srfield_pm.sEngine.IsNew)
                    {
                        object[] param_pm = { sInfo.RH, EventArgs.Empty };
                        srfield_pm.sEngine.Invoke(sInfo.RH.Name, Methods.Initialize, param_pm);
                    }

                    if (sInfo.RH.Visible)
                    {                        
                        PageBreaks pageBreaks = null;
                        LastRow = Hfx.CreatePageRow(rowIndex, 0, ref LastRow, ref mPRow, ref pageBreaks, currTop, false);
						PSR_pm.pageRows.Add (LastRow);
                        rowHeight = rowHeight + LastRow.Height;
                        currTop = currTop + LastRow.Height;
                        rowIndex++;
                    }
                }

	            //AddHeader //Page Header
                mPRow = srfield_pm.mPageHeader;
	            if (mPRow != null)
	            {
		            sInfo = mPRow.PRow.Info;

                    if (!sInfo.PH.CallInitialize() && srfield_pm.sEngine.IsNew)
                    {
                        object[] param_pm = { sInfo.PH, EventArgs.Empty };
                        srfield_pm.sEngine.Invoke(sInfo.PH.Name, Methods.Initialize, param_pm);
                    }

                    if (sInfo.PH.Visible)
                    {                        
                        PageBreaks pageBreaks = null;
                        // Unlike the other sections, the page header row is created with row index
                        // 0, though rowIndex still advances.
                        LastRow = Hfx.CreatePageRow(0, 0, ref LastRow, ref mPRow, ref pageBreaks, currTop, false);
						PSR_pm.pageRows.Add (LastRow);
                        rowHeight = rowHeight + LastRow.Height;
                        currTop = currTop + LastRow.Height;
                        rowIndex++;
                    }
                }

	            // mPageRows holds the body sections in layout order; one pass of the for loop
	            // below handles one round of group headers, details and group footers.
	            rowsCount = srfield_pm.mPageRows.Count;

	            while (!srfield_pm.EOF)
	            {
		            for (int index_pm = 0; index_pm < rowsCount; index_pm++)
		            {
			            mPRow = srfield_pm.mPageRows[index_pm];
                        LastRow = mPRow.PRow;
			
			            if (LastRow.Type == (SectionType.GroupHeader))
			            {
				            // eofReached true means a row has already been fetched and must be
				            // used without fetching again, so only a header with nothing pending
				            // fetches.
				            if (!eofReached)
				            {
					            srfield_pm.DataFetch();
					            if (srfield_pm.EOF)
					            {
						            // Running out of data at a group header leaves the for loop,
						            // and the outer while then ends on EOF.
						            break;
					            }

					            // Marks the fetched row as pending, so the detail loop renders it
					            // instead of fetching past it.
					            eofReached = true;
				            }

					        dataIndex = srfield_pm.DataIndex;

					        sInfo = LastRow.Info;

				            // A header prints only when the group's values changed; it then stores
				            // the new values and records the data row the group starts on.
				            if (!DocHelper.IsOfGroup (ref sInfo)) // only for 'else-if' case
				            {
                                sInfo.UpdateGroupFields();                        

                                if (!sInfo.GH.CallInitialize() && srfield_pm.sEngine.IsNew)
                                {
                                    object[] param_pm = { sInfo.GH, EventArgs.Empty };
                                    srfield_pm.sEngine.Invoke(sInfo.GH.Name, Methods.Initialize, param_pm);
                                }

                                if (sInfo.GH.Visible)
                                {                                    	
                                    PageBreaks pageBreaks = null;
                                    LastRow = Hfx.CreatePageRow(rowIndex, 0, ref LastRow, ref mPRow, ref pageBreaks, currTop, false);
									
                                    rowIndex++;
                                    PSR_pm.pageRows.Add(LastRow);
							
                                    rowHeight = rowHeight + LastRow.Height;							
                                    currTop = currTop + LastRow.Height;
                                }

						        // The group footer reads this as the start of its aggregate range.
						        sInfo.DataRowIndex = srfield_pm.DataIndex; //For GroupFooter to remain same RowIndex
                            }
                        }
			
			            else if (LastRow.Type == (SectionType.Detail))
			            {			
				            bool _checkGroup_pm = false;				
				            mPRow.IsFirstDetail = true;
				
				            // The group-break check runs only when FieldSR.GroupFields has
				            // entries.
				            if (groupFields != null && groupFields.Length > 0) _checkGroup_pm = true;
				
				            while (!srfield_pm.EOF)
				            {
					            // A pending row from the group header is used as is; any other
					            // pass fetches, and running out of data sets the pending flag and
					            // stops the details.
					            if (eofReached)
					            {
						            eofReached = false;
					            }
					            else
					            {
						            srfield_pm.DataFetch();
						            if (srfield_pm.EOF)
						            {
							            eofReached = true;
							            dataIndex = srfield_pm.DataIndex;
							            break;
						            }
					            }

					            dataIndex = srfield_pm.DataIndex;

					            if (_checkGroup_pm)
					            {
						            // When the fetched row no longer matches the group, the
						            // details stop and the row is handed back with MoveBack so the
						            // next header fetches it again.
						            if (!DocHelper.IsDetailOfGroup (ref groupFields))
						            {
							            eofReached = false;
							            // The group ends on the row before the one just fetched:
							            // if that row has DataIndex 9, dataIndex becomes 8, so a
							            // footer whose header recorded 5 aggregates rows 5 to 8.
							            dataIndex = srfield_pm.DataIndex - 1;
							            srfield_pm.MoveBack();
							            break;
						            }
					            }

                                DocHelper.CalSummaryRunning(ref mPRow, false);

                                sInfo = LastRow.Info;

                                if (!sInfo.D.CallInitialize() && srfield_pm.sEngine.IsNew)
                                {
                                    object[] param_pm = { sInfo.D, EventArgs.Empty };
                                    srfield_pm.sEngine.Invoke(sInfo.D.Name, Methods.Initialize, param_pm);
                                }

                                if (sInfo.D.Visible)
                                {                                    
                                    PageBreaks pageBreaks = null;
                                    // Only detail rows pass true as the last argument of
                                    // CreatePageRow.
                                    LastRow = Hfx.CreatePageRow(rowIndex, 0, ref LastRow, ref mPRow, ref pageBreaks, currTop, true);
									
                                    rowIndex++;
                                    PSR_pm.pageRows.Add (LastRow);

                                    rowHeight = rowHeight + LastRow.Height;
                                    currTop = currTop + LastRow.Height;
                                }
					
					            // IsFirstDetail is true for the first detail row of each run and
					            // false for the rest.
					            mPRow.IsFirstDetail = false;
				            }
			            }

			            else if (LastRow.Type == SectionType.GroupFooter)
			            {
				            sInfo = LastRow.Info;
				            //To check if params is of same group or not
				            SectionInfo parentGHInfo = sInfo.ParentGHInfo;
				            if (parentGHInfo != null)
				            {
					            // A footer prints at the end of data or when its header's group
					            // values no longer match; the non-short-circuit | evaluates
					            // IsOfGroup even at EOF.
					            if (srfield_pm.EOF | !DocHelper.IsOfGroup (ref parentGHInfo)) 
					            {
						            // Computes the footer's formula fields over the rows from its
						            // header's recorded start up to dataIndex.
						            Hfx.RunFx(ref mPRow.FxTextFields, parentGHInfo.DataRowIndex, dataIndex);

                                    if (!sInfo.GF.CallInitialize() && srfield_pm.sEngine.IsNew)
                                    {
                                        object[] param_pm = { sInfo.GF, EventArgs.Empty };
                                        srfield_pm.sEngine.Invoke(sInfo.GF.Name, Methods.Initialize, param_pm);
                                    }

                                    if (sInfo.GF.Visible)
						            {							            
							            PageBreaks pageBreaks = null;
							            LastRow = Hfx.CreatePageRow(rowIndex, 0, ref LastRow, ref mPRow, ref pageBreaks, currTop, false);
							            rowIndex++;
							            PSR_pm.pageRows.Add (LastRow);
							            rowHeight = rowHeight + LastRow.Height;
							            currTop = currTop + LastRow.Height;
						            }
					            }
				            }
			            }
		            }
	            }

	            //AddFooter //Report Footer
                mPRow = srfield_pm.mReportFooter ;
	            if (mPRow != null)
	            {
		            LastRow = mPRow.PRow;
		            sInfo = LastRow.Info;

		            // Report footer aggregates span the whole data, from row 0 to the current
		            // index.
		            Hfx.RunFx(ref mPRow.FxTextFields, 0, srfield_pm.DataIndex);

                    if (!sInfo.RF.CallInitialize() && srfield_pm.sEngine.IsNew)
                    {
                        object[] param_pm = { sInfo.RF, EventArgs.Empty };
                        srfield_pm.sEngine.Invoke(sInfo.RF.Name, Methods.Initialize, param_pm);
                    }

                    if (sInfo.RF.Visible)
                    {                    
                        PageBreaks pageBreaks = null;
                        LastRow = Hfx.CreatePageRow(rowIndex, 0, ref LastRow, ref mPRow, ref pageBreaks, currTop, false);
					
                        rowIndex++;
                        PSR_pm.pageRows.Add (LastRow);
                        rowHeight = rowHeight + LastRow.Height;
                        currTop = currTop + LastRow.Height;
                    }
                }

	            //AddFooter //Page Footer
                mPRow = srfield_pm.mPageFooter;
	            if (mPRow != null)
	            {
                    FxTextFieldPF[] fxTextFieldPF = mPRow.fxTextFieldPF;
		            if (fxTextFieldPF != null)
		            {
			            // Each page-footer summary box takes its value from its field's aggregate,
			            // using the box's own summary function.
			            foreach (FxTextFieldPF _fxTextFieldPF in fxTextFieldPF)
			            {
                            TextBoxInfo tbxInfo_pm = _fxTextFieldPF.tbxField.Info;
                            obtaDexTextBox c = tbxInfo_pm.TextBox;
                            c.Value = tbxInfo_pm.Field.Aggregate(c.SummaryFunc);
			            }			
		            }

		            sInfo = mPRow.PRow.Info;

                    if (!sInfo.PF.CallInitialize() && srfield_pm.sEngine.IsNew)
                    {
                        object[] param_pm = { sInfo.PF, EventArgs.Empty };
                        srfield_pm.sEngine.Invoke(sInfo.PF.Name, Methods.Initialize, param_pm);
                    }

                    if (sInfo.PF.Visible)
                    {
                        PageBreaks pageBreaks = null;
                        LastRow =
                            Hfx.CreatePageRow(rowIndex, 0, ref LastRow, ref mPRow, ref pageBreaks, currTop, false);
                        rowIndex++;
                        PSR_pm.pageRows.Add (LastRow);
                        rowHeight = rowHeight + LastRow.Height;
                        currTop = currTop + LastRow.Height;
                    }
                }

	            // The field's height becomes the total row height only in the allowed direction:
	            // with a bound of 2.0 and rows of 3.5, CanGrow gives 3.5; with rows of 1.2,
	            // CanShrink gives 1.2; otherwise the height stays.
	            if (rowHeight > PSR_pm.bounddata.Height && srfield_pm.SR.CanGrow)
                {
                    BoundData.SetHeight(ref PSR_pm.bounddata, rowHeight);
	            }
	            else if (rowHeight < PSR_pm.bounddata.Height && srfield_pm.SR.CanShrink)
	            {
	                BoundData.SetHeight(ref PSR_pm.bounddata, rowHeight);
	            }
            }

            if (!srfield_pm.Report.CallReportEnd() && srfield_pm.sEngine.IsNew)
            {
                object[] param_pm = { srfield_pm.Report, EventArgs.Empty };
                srfield_pm.sEngine.Invoke("Report", Methods.End, param_pm);
            }
        }
		/// <summary>
		/// Report and page headers and footers map to their dedicated rows; any other type returns
		/// the first main row of that type, or null.
		/// </summary>
		private static mainPageRow GetMainPageRow_pm(ref FieldSR fieldSR_pm, SectionType sType_pm)
		{
			if (sType_pm == SectionType.PageHeader)
			{
				return fieldSR_pm.mPageHeader;
			}

			if (sType_pm == SectionType.PageFooter)
			{
				return fieldSR_pm.mPageFooter;
			}

			if (sType_pm == (SectionType.ReportHeader))
			{
				return fieldSR_pm.mReportHeader;
			}

			if (sType_pm == SectionType.ReportFooter)
			{
				return fieldSR_pm.mReportFooter;				
			}
			
			mainPageRow _mprow_pm;
			mainPageRows _mprows_pm = fieldSR_pm.mPageRows;

			for (int index_pm = 0 ; index_pm <  _mprows_pm.Count; index_pm++)
			{
				_mprow_pm = _mprows_pm[index_pm];
				if (_mprow_pm.PRow.Type == sType_pm)
				{
					return _mprow_pm;	
				}
			}

			return null;
		}

        /// <summary>
        /// Returns null when no row starts at or crosses cutPos_pm; otherwise it moves every row
        /// from the cut onward into a new field whose Tops restart at 0, and it splits the crossed
        /// row in two when that row cannot move whole.
        /// </summary>
        internal PageSRField SplitSRField(ref PageSRField oPSrField_pm, float cutPos_pm, DocHelper Hfx_pm, float PRHeight_pm)
        {
            int idx_pm = -1;
            bool splitRow_pm = false;
            float srTop_pm;
            PageRow PRstart_pm = null;
            float addedHeight_pm = 0.0f;

            PageSRField nPSrField_pm = PageSRField.GetNew(ref oPSrField_pm);


            PageRowCollection oPageRows_pm = oPSrField_pm.pageRows;
            PageRowCollection nPageRows_pm = nPSrField_pm.pageRows;

            int oPageRowsCount_pm = oPageRows_pm.Count;


			for (int i = 0 ; i < oPageRowsCount_pm ; i++)
			{
				PRstart_pm = oPageRows_pm.Item (i);
				// A row crossed by the cut moves whole when it is keep-together and fits within
				// PRHeight_pm; otherwise it is split, and moving starts at the next row. Example:
				// rows at 0 (height 1), 1 (height 2) and 3 (height 1) with a cut at 2 hit the
				// second row; if it moves whole, the new field gets Tops 0 and 2 with height 3,
				// and the old field's height becomes 2.
				if (cutPos_pm > PRstart_pm.Top &&	cutPos_pm < PRstart_pm.Top + PRstart_pm.Height)
				{
					//Check keeptogether
					if (PRstart_pm.Info.KeepTogether && PRstart_pm.Height <= PRHeight_pm)
					{
						//split here
						idx_pm  = i;
						break;
					}
					else
					{
						idx_pm = i + 1;
						splitRow_pm = true;
						break;
					}
				}
				else if (cutPos_pm <= PRstart_pm.Top)
				{
					//split here
					idx_pm  = i;
					break;
				}
			}

            if (idx_pm == -1)
            {
                nPSrField_pm = null;
            }
            else
            {
                // The split-off lower part of the crossed row becomes the first row of the new
                // field, and the moved rows are stacked under it.
                if (splitRow_pm)
                {
                    mainPageRow mPRow_pm;
                    PageRow NewRow_pm;
                    PageRow OldRow_pm;

                    OldRow_pm = oPageRows_pm.Item (idx_pm - 1);
                    mPRow_pm = GetMainPageRow_pm(ref oPSrField_pm.FieldSR, OldRow_pm.Type);
                    Hfx_pm.SplitPageRow(ref mPRow_pm, ref OldRow_pm, out NewRow_pm, 0.0f, cutPos_pm);

                    srTop_pm = NewRow_pm.Top + NewRow_pm.Height;

                    nPageRows_pm.Add (NewRow_pm);

                    addedHeight_pm += NewRow_pm.Height;
                }
                else
                {
                    srTop_pm = 0.0f;
                }

                PageRowCollection nnPageRows_pm = nPSrField_pm.pageRows;
                // The count is taken before removal and Item(idx_pm) is read on each pass, because
                // each Remove shifts the next row into that position.
                int nCount_pm = oPSrField_pm.pageRows.Count;

                for (int i = idx_pm; i < nCount_pm ; i++)
                {
                    PRstart_pm = oPageRows_pm.Item (idx_pm);
                    PRstart_pm.Top = srTop_pm;
                    srTop_pm +=  PRstart_pm.Height;

                    nnPageRows_pm.Add (PRstart_pm);
                    oPageRows_pm.Remove (PRstart_pm);

                    addedHeight_pm += PRstart_pm.Height;
                }

                nPSrField_pm.IsSplit = true;
                nPSrField_pm.Parent = oPSrField_pm;
                
                // The original field ends at the cut and the new field's height is the sum of
                // every row it received.
                oPSrField_pm.Height = cutPos_pm;

                nPSrField_pm.Height = addedHeight_pm ;
                nPSrField_pm.Y = 0.0f;
            }

            return nPSrField_pm;            
        }
		
		/// <summary>
		/// Reverses a split: appends a continuation's rows to its Parent, stacking them under the
		/// Parent's last row and growing the Parent to fit; fields with no Parent are ignored.
		/// </summary>
		internal void AddSRField(ref PageSRField nPSrField_pm, ref DocHelper Hfx_pm)
		{
			if (nPSrField_pm.Parent == null) return;
			PageSRField PrFieldSr = nPSrField_pm.Parent;

			PageRowCollection oPageRows = PrFieldSr.pageRows;
			PageRowCollection nPageRow = nPSrField_pm.pageRows;
            float currentTop = 0.0f;
            int index = 0;

            if (oPageRows.Count > 0)
			{
				PageRow prow = oPageRows.Item (oPageRows.Count - 1);
				
				// If the Parent ends in a split row, the continuation's first row is merged into
				// it through AddSplitPageRow and then skipped.
				if (prow.IsSplit)
				{
					if (nPageRow.Count > 0)
					{
						PageRow newPRow = nPageRow.Item(0);
						Hfx_pm.AddSplitPageRow(ref prow, ref newPRow);
						index = 1;
					}
				}	
                // Stacking starts at the end of the Parent's last row, read after any merge.
                currentTop = prow.Top + prow.Height;
			}

			int count = nPageRow.Count;
			for (int i=index ; i < count; i++)
			{
				PageRow prow_pm = nPageRow.Item (i);
				prow_pm.Top = currentTop;
				currentTop +=  prow_pm.Height;
				oPageRows.Add (prow_pm);
			}

			// The continuation is left empty and the Parent's height becomes the bottom of its
			// last row.
			nPageRow.Clear ();
			PrFieldSr.Height = currentTop;
		}
    }
}
