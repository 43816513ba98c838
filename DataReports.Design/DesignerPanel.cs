/*
 * Hosts the layout surface of a report designer. It stacks one DesignerSection per report Section
 * down the panel, below a top ruler and beside a 22-pixel side band, and paints rulers, section
 * bodies, selection overlays and cross-section controls. Mouse, keyboard, drag-drop and
 * context-menu input become calls on AddControlUIService and SelectionUIService. _Sections_pm and
 * _DesignSections_pm are kept index-aligned, and sections are mirrored around the detail so a
 * group header at position i has its footer at count - 1 - i. Edits the panel makes itself run in
 * host transactions with _IsVsInternal_pm cleared; host changes made while the flag is set are
 * queued by the OnComponent handlers and replayed when the transaction closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Data;

namespace DataReports.Design
{
    internal partial class DesignerPanel : DesignerPanelBase
    {
        /// <summary>
        /// The report being designed. LoadNew, the LoadLayout overloads and ResetAll_pm's cleanup
        /// read it, so it has to be assigned, directly or through SetReport, before a layout is
        /// loaded.
        /// </summary>
        internal DataReports.obtaDexReport Report;
        internal AddControlUIService AddControlUI;
        internal SelectionUIService SelectionUI;

        /// <summary>
        /// Text shown when LoadLayout finds no file; SetLocalization replaces it with the localized
        /// resource text.
        /// </summary>
        private string File_Not_Found = "File Not Found";
        /// <summary>
        /// Hit-test shapes of cross-section controls, keyed by control; OnComponentRemoved drops a
        /// control's entry when that control leaves the report.
        /// </summary>
        private Dictionary<DataReports.obtaDexControl, object> _hitTestPaths_pm
            = new Dictionary<obtaDexControl, object>();
        /// <summary>
        /// Menu shown for clicks on a section body or band. ValidateContextMenu_pm enables its
        /// items by position, so its layout must match the indices used there.
        /// </summary>
        private ContextMenu _sContextMenu_pm;
        /// <summary>
        /// Menu shown when a press lands on a control; Paste sits at index 4 here just as in the
        /// section menu.
        /// </summary>
        private ContextMenu _cContextMenu_pm;
        /// <summary>
        /// Set to Report.Sections by DoLoadLayout_pm. Every structural edit changes this list and
        /// _DesignSections_pm at the same index, so entry i of one always describes entry i of the
        /// other.
        /// </summary>
        private SectionCollection _Sections_pm;
        /// <summary>
        /// Section designers in display order, top to bottom; each one's Index is rewritten after
        /// any insert, remove or reorder.
        /// </summary>
        private DesignerCollection _DesignSections_pm;
        /// <summary>
        /// Grid step in pixels, fixed at 12. LoadNew sizes default sections in multiples of it, and
        /// the top ruler draws one tick per step.
        /// </summary>
        private float _GridSize_pm;
        private int _VisibleWidth_pm;
        private bool _IsInitialize_pm;
        private Rectangle _ReportPropTab_pm;
        private Font _FntRuler_pm;
        private Font _FntBand_pm;
        /// <summary>
        /// Group headers, outermost first, as found by setGroupList_pm; read by the reorder code as
        /// the current order.
        /// </summary>
        private Section[] _GroupList_pm;
        /// <summary>
        /// When true, _GroupList_pm no longer matches the layout and is rebuilt before its next
        /// use.
        /// </summary>
        private bool _IsResetGroupList_pm;
        /// <summary>
        /// True while a rubber-band selection is being dragged; mouse-up then hands _SelRect_pm to
        /// the selection service.
        /// </summary>
        private bool _IsSelRect_pm;
        /// <summary>
        /// Rubber band in panel coordinates, kept with non-negative width and height by
        /// SetSelRectF_pm.
        /// </summary>
        private Rectangle _SelRect_pm;
        /// <summary>
        /// Panel point where the rubber band was started; the rectangle always spans from here to
        /// the mouse.
        /// </summary>
        private Point _SelPoint_pm;
        /// <summary>
        /// True while a selection handle is being dragged to resize controls.
        /// </summary>
        private bool _IsMouseDownCSizer_pm;
        /// <summary>
        /// True while selected controls are being dragged to a new place.
        /// </summary>
        private bool _IsMouseDownControl_pm;
        /// <summary>
        /// True while a section's height sizer is being dragged; mouse moves then only move the
        /// sizer bar.
        /// </summary>
        private bool _IsMouseDownHSizer_pm;
        /// <summary>
        /// Mouse Y at the last sizer move; OnHsizeMouseMove_pm moves the bar by the difference from
        /// it.
        /// </summary>
        private int _eY_pm;
        /// <summary>
        /// Section whose height the running sizer drag will set.
        /// </summary>
        private DesignerSection _VHSizerSection_pm;
        /// <summary>
        /// Dark bar drawn during a height drag: X stays 22 and the height 2 pixels, AfterResize
        /// sets the width, and only Y follows the mouse.
        /// </summary>
        private Rectangle _HsizerRect_pm;
        private int _eX_pm;
        private ImageList _ImageList_pm;
        private Color _selFill_pm;
        private frmRTFEditor _RTFEditor_pm;
        /// <summary>
        /// While true, host changes are queued by OnComponentAdded, OnComponentRemoved and
        /// OnComponentChanged and applied to the panel on transaction close. The panel's own edit
        /// paths clear it for their transactions so their changes aren't applied a second time.
        /// </summary>
        private bool _IsVsInternal_pm;
        /// <summary>
        /// Set by OnDesignerActivate and OnDesignerDeactivate; OnComponentAdded and
        /// OnComponentRemoved queue nothing while it is false.
        /// </summary>
        internal bool IsActive = false;
        private ReportRootDesigner_zm _RD_pm;
        /// <summary>
        /// Sections the host added in the current transaction; vsAddDesignerSection_pm expects a
        /// header and its footer, in either order.
        /// </summary>
        private obtaDexSections _SectionsAdded_pm;
        /// <summary>
        /// Sections the host removed in the current transaction, read as a pair by
        /// vsRemoveDesignerSection_pm.
        /// </summary>
        private obtaDexSections _SectionsRemoved_pm;
        /// <summary>
        /// Controls the host added in the current transaction, inserted into their sections by
        /// vsAddControl_pm.
        /// </summary>
        private obtaDexControls _ControlsAdded_pm;
        /// <summary>
        /// Header-footer pairs whose header Index changed in the current transaction, replayed by
        /// vsReOrderGroup_pm.
        /// </summary>
        private ArrayList _vsGroupList_pm;
        /// <summary>
        /// Single section to redraw at transaction close when none of the other queues has entries;
        /// the first control change or removal in a transaction picks it.
        /// </summary>
        private DesignerSection _vsDesignerSection_pm;
        /// <summary>
        /// Set when a control's Index property changes, so UpdateDesignerSection_pm re-sorts that
        /// section's controls before redrawing.
        /// </summary>
        private bool _IsControlReIndexed_pm;
        internal object MessageBoxEx;
        /// <summary>
        /// Section that captured the mouse on a body press; until mouse-up every move goes to it,
        /// even outside its bounds.
        /// </summary>
        private DesignerSection _LockedSection_pm = null;
        /// <summary>
        /// Toolbox item accepted by SectionDragOver_pm, kept for the following drop and cleared
        /// after it.
        /// </summary>
        System.Drawing.Design.ToolboxItem dragToolItem_pm = null;
        string dragDataField_pm = null;
        /// <summary>
        /// True between OnDesignerTransactionOpened and OnDesignerTransactionClosed; control
        /// changes outside a transaction are drawn at once.
        /// </summary>
        private bool _isDesignerTransactionOpened_pm;

        /// <summary>
        /// Raised through OnLayoutChanged, with the report as sender, after sections or controls
        /// are added, deleted or regrouped.
        /// </summary>
        internal event LayoutChangedHandler LayoutChanged;

        /// <summary>
        /// Tracking of host changes starts on; the context menus stay empty until SetImage builds
        /// them.
        /// </summary>
        internal DesignerPanel(ReportRootDesigner_zm rd)
        {
            _RD_pm = rd;
            _IsVsInternal_pm = true;
            _SectionsAdded_pm = new obtaDexSections();
            _SectionsRemoved_pm = new obtaDexSections();
            _ControlsAdded_pm = new obtaDexControls();
            _vsGroupList_pm = new ArrayList();
            Initialize_pm();
            InitializeComponent_pm();
        }

        /// <summary>
        /// Creates the services and drawing defaults. The report tab at 3,3 (16 by 16) is the
        /// square in the ruler corner that selects the report when clicked.
        /// </summary>
        private void Initialize_pm()
        {
            _sContextMenu_pm = new ContextMenu();
            _cContextMenu_pm = new ContextMenu();
            AddControlUI = new AddControlUIService(this, _RD_pm.Host);
            SelectionUI = new SelectionUIService(this, _RD_pm);
            _DesignSections_pm = new DesignerCollection();
            _GridSize_pm = 12;
            _ReportPropTab_pm = new Rectangle(3, 3, 16, 16);
            // Both fonts are passed by reference to every section designer, which draws its ruler
            // and band text with them.
            _FntRuler_pm = new Font("Tahoma", 7);
            _FntBand_pm = new Font("Arial", 8);
            _IsResetGroupList_pm = true;
            _SelRect_pm = new Rectangle();
            _SelPoint_pm = new Point();
            // Sizer bar starts at X 22, right of the side band, with a height of 2.
            _HsizerRect_pm = new Rectangle(22, 0, 0, 2);
            _selFill_pm = Color.FromArgb(181, 190, 214);
        }

        /// <summary>
        /// Wires painting and input. DockStyle.Fill makes the panel follow its parent, and each
        /// size change goes through DesignerResize_pm to AfterResize.
        /// </summary>
        private void InitializeComponent_pm()
        {
            this.SuspendLayout();
            this.BackColor = SystemColors.AppWorkspace;
            // Needed for the toolbox and data-field drops that SectionDragOver_pm and
            // SectionDragDrop_pm handle.
            this.AllowDrop = true;
            this.Name = "DesignerPanel";
            this.Size = new System.Drawing.Size(600, 600);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Paint += new PaintEventHandler(DesignerPaint_pm);
            this.DoubleClick += new EventHandler(DesignerDoubleClick_pm);
            this.MouseDown += new MouseEventHandler(DesignerMouseDown_pm);
            this.MouseUp += new MouseEventHandler(DesignerMouseUp_pm);
            this.MouseMove += new MouseEventHandler(DesignerMouseMove_pm);
            this.DragOver += new DragEventHandler(SectionDragOver_pm);
            this.DragDrop += new DragEventHandler(SectionDragDrop_pm);
            this.HScrolled += new ScrollEventHandler(DesignerPanelHScrolled_pm);
            this.VScrolled += new ScrollEventHandler(DesignerPanelVScrolled_pm);
            this.Resize += new EventHandler(DesignerResize_pm);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Stores the image list and builds the context menus. It has to run before a layout is
        /// loaded, because AddDesignerSection_pm takes image 10 from this list, and RTFEditorForm
        /// hands the list to the editor it creates.
        /// </summary>
        internal void SetImage(ref ImageList Img_pm)
        {
            _ImageList_pm = Img_pm;
            CreateContextMenu_pm();
        }

        /// <summary>
        /// Item positions matter. In the section menu: 0 Insert, 1 Delete Section, 2 Reorder Group,
        /// 4 Paste. In the control menu: 4 Paste, 7 and 8 the z-order items, 11 and 12 the
        /// separator and Edit RTF. ValidateContextMenu_pm uses these indices, and
        /// ContextMenuClick_pm and SetLocalization compare each item's Tag with these same
        /// captions.
        /// </summary>
        private void CreateContextMenu_pm()
        {
            _sContextMenu_pm.MenuItems.Add(new MenuItemEx("Insert", new EventHandler(ContextMenuClick_pm)));
            _sContextMenu_pm.MenuItems[0].MenuItems.Add(new MenuItemEx("Insert Report Header-Footer",
                new EventHandler(ContextMenuClick_pm)));
            _sContextMenu_pm.MenuItems[0].MenuItems.Add(new MenuItemEx("Insert Page Header-Footer",
                new EventHandler(ContextMenuClick_pm)));
            _sContextMenu_pm.MenuItems[0].MenuItems.Add(new MenuItemEx("Insert Group Header-Footer",
                new EventHandler(ContextMenuClick_pm)));
            _sContextMenu_pm.MenuItems.Add(new MenuItemEx("Delete Section", new EventHandler(ContextMenuClick_pm)));
            _sContextMenu_pm.MenuItems.Add(new MenuItemEx("Reorder Group", new EventHandler(ContextMenuClick_pm)));
            // This separator keeps Paste at index 4, the index it also has in the control menu, so
            // ValidateContextMenu_pm handles Paste in both menus with one index.
            _sContextMenu_pm.MenuItems.Add(new MenuItem("-"));
            _sContextMenu_pm.MenuItems.Add(new MenuItemEx("Paste", new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems.Add(new MenuItemEx("Insert", new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems[0].MenuItems.Add(new MenuItemEx("Insert Report Header-Footer", 
                new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems[0].MenuItems.Add(new MenuItemEx("Insert Page Header-Footer",
                new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems[0].MenuItems.Add(new MenuItemEx("Insert Group Header-Footer", 
                new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems.Add(new MenuItem("-"));
            _cContextMenu_pm.MenuItems.Add(new MenuItemEx("Cut", new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems.Add(new MenuItemEx("Copy", new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems.Add(new MenuItemEx("Paste", new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems.Add(new MenuItemEx("Delete", new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems.Add(new MenuItem("-"));
            _cContextMenu_pm.MenuItems.Add(new MenuItemEx("Bring to Front", new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems.Add(new MenuItemEx("Send to Back", new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems.Add(new MenuItem("-"));
            _cContextMenu_pm.MenuItems.Add(new MenuItemEx("Format Border", new EventHandler(ContextMenuClick_pm)));
            _cContextMenu_pm.MenuItems.Add(new MenuItem("-"));
            _cContextMenu_pm.MenuItems.Add(new MenuItemEx("Edit RTF", new EventHandler(ContextMenuClick_pm)));
        }

        /// <summary>
        /// Dispatch is on the Tag string, not Text, so localized captions don't change it. Items
        /// with no string Tag, such as the plain separators, return here.
        /// </summary>
        private void ContextMenuClick_pm(object sender_pm, EventArgs e)
        {
            MenuItem mItem = (MenuItem)sender_pm;
            if (mItem.Tag == null || !(mItem.Tag is string))
                return;
            string sTag = (string)mItem.Tag;

            switch (sTag)
            {
                // Each Insert case passes only the header type; AddSection creates the matching
                // footer in the same transaction.
                case "Insert Group Header-Footer":
                    AddSection(SectionType.GroupHeader);
                    break;
                case "Insert Report Header-Footer":
                    AddSection(SectionType.ReportHeader);
                    break;
                case "Insert Page Header-Footer":
                    AddSection(SectionType.PageHeader);
                    break;
                case "Delete Section":
                    RemoveSection();
                    break;
                case "Format Border":
                    // The border dialog is created once and reused; it starts from the selected
                    // control's border when that control has one, and SetBorder applies the result
                    // to the selection only on OK.
                    IFormatBorderDialog _frmForamtBorder=FormatBorderForm;
                    if (SelectionUI.ControlSelected.Border != null)
                        _frmForamtBorder.Border = SelectionUI.ControlSelected.Border;
                    if (_frmForamtBorder.ShowDialogEx() == DialogResult.OK)
                        SelectionUI.SetBorder(_frmForamtBorder.Border);
                    break;
                case "Reorder Group":
                    this.ReOrderGroup();
                    break;
                case "Cut":
                    SelectionUI.CutSelection();
                    break;
                case "Copy":
                    SelectionUI.CopySelection();
                    break;
                case "Paste":
                    SelectionUI.PasteSelection();
                    break;
                case "Delete":
                    SelectionUI.DeleteSelection();
                    break;
                case "Send to Back":
                    SelectionUI.SendToBack();
                    break;
                case "Bring to Front":
                    SelectionUI.BringToFront();
                    break;
                case "Edit RTF":
                    // Edit RTF is visible only when the selected control is RichText (see
                    // ValidateContextMenu_pm), which keeps this cast in line with the selection.
                    InitializeRTF_pm((obtaDexRichText)SelectionUI.ControlSelected, true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Enables or shows items of m_pm for the current state. IsSection_pm chooses the
        /// section-menu or control-menu indices; IsBand_pm marks a click on a section band, where
        /// Paste is always off.
        /// </summary>
        private void ValidateContextMenu_pm(DesignerSection sender_pm, ContextMenu m_pm,
            bool IsSection_pm, bool IsBand_pm)
        {
            // Report and page header-footer insertion are offered only while that section type is
            // missing. The group item (sub-item 2) is never changed here, since AddSection allows
            // any number of groups.
            if (_Sections_pm.GetItem(SectionType.ReportHeader) == null)
                m_pm.MenuItems[0].MenuItems[0].Enabled = true;
            else
                m_pm.MenuItems[0].MenuItems[0].Enabled = false;

            if (_Sections_pm.GetItem(SectionType.PageHeader) == null)
                m_pm.MenuItems[0].MenuItems[1].Enabled = true;
            else
                m_pm.MenuItems[0].MenuItems[1].Enabled = false;

            if (IsSection_pm)
            {
                // The detail section can't be deleted, so Delete Section is off for it;
                // RemoveSection has no branch for the detail type.
                if (sender_pm.Section.Type == SectionType.Detail)
                    m_pm.MenuItems[1].Enabled = false;
                else
                    m_pm.MenuItems[1].Enabled = true;
                // Reorder needs at least two groups; the cached list is rebuilt first if it is
                // marked stale.
                if (_IsResetGroupList_pm)
                    setGroupList_pm();
                if (_GroupList_pm.Length > 1)
                    m_pm.MenuItems[2].Enabled = true;
                else
                    m_pm.MenuItems[2].Enabled = false;
            }
            else
            {
                // Bring to Front and Send to Back are enabled only when more than one control is
                // selected.
                if (SelectionUI.ControlCount > 1)
                {
                    m_pm.MenuItems[7].Enabled = true;
                    m_pm.MenuItems[8].Enabled = true;
                }
                else
                {
                    m_pm.MenuItems[7].Enabled = false;
                    m_pm.MenuItems[8].Enabled = false;
                }

                // Item 11 is the separator above Edit RTF and is shown or hidden together with it,
                // so only rich-text controls get that part of the menu.
                if (SelectionUI.ControlSelected.Type == ControlType.RichText)
                {
                    m_pm.MenuItems[11].Visible = true;
                    m_pm.MenuItems[12].Visible = true;
                }
                else
                {
                    m_pm.MenuItems[11].Visible = false;
                    m_pm.MenuItems[12].Visible = false;
                }
            }

            // Paste is enabled only off the band and only when the clipboard holds data in the
            // format named here.
            if (!IsBand_pm)
            {
                IDataObject cData_pm = Clipboard.GetDataObject();
                if (cData_pm != null && cData_pm.GetDataPresent("OBTADEX_CONTROLCOMPONENTS"))
                    m_pm.MenuItems[4].Enabled = true;
                else
                    m_pm.MenuItems[4].Enabled = false;
            }
            else
                m_pm.MenuItems[4].Enabled = false;
        }

        /// <summary>
        /// True once a layout has been loaded; AfterResize does nothing before that.
        /// </summary>
        internal Boolean IsInitialized
        {
            get { return _IsInitialize_pm; }
        }

        internal Boolean IsShowGrid
        {
            set
            {
                // Written through the property descriptor, so the change goes through the
                // designer's change notifications; OnComponentChanged answers "ShowGrid" by
                // redrawing every section body. Setting the same value does nothing.
                if (Report.ShowGrid != value)
                    TypeDescriptor.GetProperties(Report)["ShowGrid"].SetValue(Report, value);
            }
            get { return Report.ShowGrid; }
        }
        
        internal DesignerCollection SectionDesigners
        {
            get { return _DesignSections_pm; }
        }

        /// <summary>
        /// Builds the default layout: page header, detail and page footer, with no report header or
        /// footer.
        /// </summary>
        internal void LoadNew()
        {
            ResetAll_pm();

            PageHeader psect = new PageHeader("PageHeader");
            Detail dsect = new Detail("Detail");
            PageFooter pfsect = new PageFooter("PageFooter");

            // Heights come from the 12-pixel grid: 12 * 3 = 36 for the header and footer, 12 * 16
            // = 192 for the detail.
            psect.Height = _GridSize_pm * 3;
            dsect.Height = _GridSize_pm * 16;
            pfsect.Height = _GridSize_pm * 3;

            // 6 * 96 = 576 pixels, six inches at 96 pixels per inch.
            Report.ReportWidth = 6.0F * 96;
            
            // report header-footer not included default
            Report.Sections.Add(psect);
            Report.Sections.Add(dsect);
            Report.Sections.Add(pfsect);
            // Sited like the sections CreateSection_pm makes, so their changes reach the designer.
            foreach (Section s in new Section[] { psect, dsect, pfsect })
                _RD_pm.Host.Container.Add(s, s.Name);
            // The new sections are already in Report.Sections, so DoLoadLayout_pm builds their
            // designers in list order.
            DoLoadLayout_pm();
        }

        /// <summary>
        /// Replaces the designed report. ResetAll_pm first cleans up the sections and controls of
        /// the previous report, then the layout of the new one is built.
        /// </summary>
        internal void SetReport(obtaDexReport report_pm)
        {
            ResetAll_pm();
            Report = report_pm;
            DoLoadLayout_pm();
        }

        /// <summary>
        /// Loads a saved layout into the existing Report. When the file is missing only the message
        /// is shown, and the current layout stays as it was.
        /// </summary>
        internal void LoadLayout(string reportpath_pm, UserDesigner.Host host_pm, String password_pm)
        {
            if (System.IO.File.Exists(reportpath_pm))
            {
                ResetAll_pm();
                this.Report.LoadLayout(reportpath_pm, host_pm, password_pm);
                DoLoadLayout_pm();
            }
            else
                Helper.ShowMessageBox(ref MessageBoxEx,File_Not_Found, "Data-Reports.NET", 
                              System.Windows.Forms.MessageBoxButtons.OK, 
                              System.Windows.Forms.MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Stream variant: no existence check, and the current layout is always reset before
        /// loading.
        /// </summary>
        internal void LoadLayout(ref Stream ms_pm, UserDesigner.Host host_pm, String password_pm)
        {
            ResetAll_pm();
            this.Report.LoadLayout(ref ms_pm, host_pm, password_pm);
            DoLoadLayout_pm();
        }
        
        /// <summary>
        /// Rebuilds every section designer from Report.Sections and then runs AfterLoadLayout_pm.
        /// Callers reset the panel first, since designers are added by index without clearing.
        /// </summary>
        private void DoLoadLayout_pm()
        {
            // The first section starts 22 pixels down, below the top ruler, so the view goes to
            // the top.
            int scTop = 22;
            int index = 0;
            int count;
            Section s;

            // AutoScrollPosition reads back as negative offsets but is set with positive ones, so
            // negating X keeps the horizontal position while the vertical scroll goes back to the
            // top.
            this.AutoScrollPosition = new Point(-AutoScrollPosition.X, 0);

            // Cached width of the panel when the layout was built; AfterResize keeps it current.
            _VisibleWidth_pm = this.Width;
            _Sections_pm = Report.Sections;
            count = _Sections_pm.Count;

            // re-order
            if (count > 4)
            {
                // When the list ends with a page footer followed by a report footer, the two are
                // swapped so the report footer comes before the page footer, the order AddSection
                // and vsAddDesignerSection_pm build. Only lists with more than four sections are
                // checked.
                Section sectionLast_pm = _Sections_pm[count - 2];
                Section sectionFirst_pm = _Sections_pm[count - 1];
                if (sectionLast_pm.Type == SectionType.PageFooter && sectionFirst_pm.Type == SectionType.ReportFooter)
                {
                    _Sections_pm[count - 2] = sectionFirst_pm;
                    _Sections_pm[count - 1] = sectionLast_pm;
                }
            }

            s = null;
            // AddDesignerSection_pm returns the new designer's bottom, which becomes the next
            // section's top, so designers stack without gaps; index keeps each designer at its
            // section's position.
            for (int i = 0; i < count; i++)
            {
                s = (Section)_Sections_pm[i];
                SetRTF_pm(s);
                scTop = AddDesignerSection_pm(s, scTop, ScrollPosition.X, index);
                index++;
            }


            // Runs once all designers exist, since the group list and scroll size read the whole
            // layout.
            AfterLoadLayout_pm();
        }

        /// <summary>
        /// Finishes a load: caches the groups, then marks the panel initialized before AfterResize,
        /// which does nothing until then. The scroll area is sized and the report itself is
        /// selected.
        /// </summary>
        private void AfterLoadLayout_pm()
        {
            setGroupList_pm();
            _IsInitialize_pm = true;
            this.AfterResize();
            SetScrollMinSize_pm();
            SelectionUI.UpdateSelService(
                new Object[] { Report },
                SelectionTypes.Replace);
        }

        /// <summary>
        /// remove all designer panels and related resources
        /// </summary>
        private void ResetAll_pm()
        {
            // Clears the selection before the designers and components it may refer to are
            // disposed.
            SelectionUI.DeSelectAllSelected(false);
            
            foreach (Object item in _DesignSections_pm)
            {
                ((DesignerSection)item).Dispose();
            }
            _DesignSections_pm.Clear();

            if (Report != null)
            {
                foreach (Section s in this.Report.Sections)
                {
                    foreach (Object item in s.Controls)
                    {
                        // Each control and then its section gets its Site cleared and is disposed
                        // before the section list is emptied.
                        Component component = (Component)(obtaDexControl)item;
                        component.Site = null;
                        component.Dispose();
                    }
                    s.Controls.Clear();
                    s.Site = null;
                    s.Dispose();
                }
                Report.Sections.Clear();

                // The report object stays; only its settings return to defaults, including the 6 *
                // 96 = 576-pixel width LoadNew also uses, an empty script and no data source.
                Report.ScriptLanguage = ScriptLanguage.vbnet;
                Report.Script = string.Empty;
                Report.ReportWidth = 6.0F * 96;
                Report.DataAdapter = null;
                Report.DataSource = null;
                Report.IsDirty = false;
                Report.MaxPages = 0;
                Report.PageSetting = new PageSettings();
                Report.Fields.Clear();
            }
        }

        /// <summary>
        /// Creates the designer for s_pm at top_pm and horizontal offset left_pm, routes its ruler,
        /// band, body, sizer and slider mouse events to this panel, and returns its bottom for
        /// stacking the next section.
        /// </summary>
        private Int32 AddDesignerSection_pm(Section s_pm, int top_pm, int left_pm, int Index_pm)
        {           
            // The report, section and fonts go in by reference; the width is the panel's current
            // width.
            DesignerSection ds = new DesignerSection(top_pm, left_pm, this.Width, ref Report,
                                ref s_pm, ref _FntRuler_pm, ref _FntBand_pm, _ImageList_pm.Images[10]);
            ds.Index = Index_pm;
            ds.MouseMoveRuler += new MouseEventHandler(MouseMoveRuler_pm);
            ds.MouseMoveBand += new MouseEventHandler(MouseMoveBand_pm);
            ds.MouseDownBand += new MouseEventHandler(MouseDownBand_pm);
            ds.MouseMoveBody += new MouseEventHandler(MouseMoveBody_pm);
            ds.MouseDownBody += new MouseEventHandler(MouseDownBody_pm);
            ds.MouseOverHSizer += new MouseEventHandler(MouseOverHSizer_pm);
            ds.MouseDownHSizer += new MouseEventHandler(MouseDownHSizer_pm);
            // The slider shows the same north-south resize cursor as the sizer; only its press
            // handler differs.
            ds.MouseOverSlider += new MouseEventHandler(MouseOverHSizer_pm);
            ds.MouseDownSlider += new MouseEventHandler(MouseDownSlider_pm);
            // Insert, not Add: callers have already put the section at Index_pm in _Sections_pm,
            // and inserting here keeps both lists aligned. Designers after this slot keep stale
            // Index values until the caller renumbers them.
            _DesignSections_pm.Insert(Index_pm, ds);
            return ds.Bottom;
        }

        ///<exclude/>
        internal void AddSection(SectionType sType_pm)
        {
            // Adds a header together with its footer, following the layout ReportHeader,
            // PageHeader, group headers, Detail, group footers, ReportFooter, PageFooter. eIndex
            // is where the header goes and gIndex where the footer goes, counted after the header
            // has been inserted. Report and page header-footers are added only if missing; other
            // types add nothing.
            int top = 0;
            int eIndex = 0;
            int gIndex = 0;
            int count = _Sections_pm.Count;
            SectionType gType = SectionType.GroupFooter;

            //PageHeader, (GroupHeader, GroupFooter), Detail, PageFooter
            if (sType_pm == SectionType.GroupHeader)
            {
                _IsResetGroupList_pm = true;
                // A new group becomes the innermost: the header takes the detail's slot and the
                // footer lands just after the detail. Example with PageHeader, Detail, PageFooter
                // (count 3): eIndex = 1 and gIndex = 3, giving PageHeader, GroupHeader, Detail,
                // GroupFooter, PageFooter.
                eIndex = (count - 1) / 2;
                gIndex = eIndex + 2;
                gType = SectionType.GroupFooter;
            }
            else if (sType_pm == SectionType.ReportHeader)
            {
                // The report header goes first. The report footer goes before a page footer if
                // there is one, else last. Example with PageHeader, Detail, PageFooter: the header
                // goes to 0, then the footer to 3, giving ReportHeader, PageHeader, Detail,
                // ReportFooter, PageFooter.
                gType = SectionType.ReportFooter;
                if (_Sections_pm.GetItem(SectionType.ReportHeader) != null)
                    return;

                eIndex = 0;
                if (_Sections_pm.GetItem(SectionType.PageHeader) != null)
                    gIndex = count;
                else
                    gIndex = count + 1;
            }
            //ReportHeader, PageHeader
            else if (sType_pm == SectionType.PageHeader)
            {
                gType = SectionType.PageFooter;
                if (_Sections_pm.GetItem(SectionType.PageHeader) != null)
                    return;

                // The page footer always goes last (gIndex = count + 1 after the header is in).
                // Example with ReportHeader, Detail, ReportFooter: the header goes to 1 and the
                // footer to 4.
                if (_Sections_pm.GetItem(SectionType.ReportHeader) != null)
                    eIndex = 1; // insert after report header
                else
                    eIndex = 0;
                gIndex = count + 1;
            }
            else
            {
                // Types other than the three header kinds are ignored; nothing is created.
                gType = SectionType.Detail;
                return;
            }
            this.SuspendLayout();

            // Restacking starts from the top of the designer now in the header's slot, read before
            // anything moves.
            top = _DesignSections_pm[eIndex].Top;
            // count is bumped once, though two sections are added; the loop below runs up to and
            // including count, which is now the last designer index.
            count++;

            // transaction add section
            using (DesignerTransaction tr_pm = _RD_pm.Host.CreateTransaction("Add-Section"))
            {
                // Cleared so OnComponentAdded doesn't queue the two sections CreateSection_pm
                // already places. It is set back only after Commit, so OnDesignerTransactionClosed
                // sees it false and replays nothing.
                _IsVsInternal_pm = false;

                // Header first: gIndex was computed for a list that already holds the header.
                CreateSection_pm(sType_pm, eIndex, 0);
                CreateSection_pm(gType, gIndex, 0);

                tr_pm.Commit();
                _IsVsInternal_pm = true;
            }
            
            // Renumbers and restacks every designer from the header's slot down. Example: with
            // three sections plus a group, count becomes 4 and designers 1 to 4 are moved.
            for (int i = eIndex; i <= count; i++)
            {
                DesignerSection ds = (DesignerSection)_DesignSections_pm[i];
                ds.Index = i;
                top = ds.OnChangedTop(top);
            }

            // The group cache is rebuilt at once, so the context menu sees the new group count.
            if (sType_pm == SectionType.GroupHeader)
                setGroupList_pm();
            SetScrollMinHeight_pm();
            this.Invalidate();
            this.ResumeLayout(true);

            OnLayoutChanged(LayoutChangedType.SectionAdd);
        }

        private Int32 CreateSection_pm(SectionType sType_pm, Int32 index_pm, Int32 top_pm)
        {
            // Creates the section through the host, which adds it to the design container (raising
            // the event OnComponentAdded listens to), then inserts it and its designer at
            // index_pm. Returns the designer's bottom, or 0 for a type with no branch.
            Section s;
            // Default height 36 pixels; only the detail gets 192.
            Int32 height_pm = 36;

            if (sType_pm == SectionType.ReportHeader)
            {
                s = (Section)_RD_pm.Host.CreateComponent(typeof(ReportHeader), "ReportHeader");
            }
            else if (sType_pm == SectionType.PageHeader)
            {
                s = (Section)_RD_pm.Host.CreateComponent(typeof(PageHeader), "PageHeader");
            }
            else if (sType_pm == SectionType.GroupHeader)
            {
                s = (Section)_RD_pm.Host.CreateComponent(typeof(GroupHeader));
                ((GroupHeader)s).Index = index_pm;
            }
            else if (sType_pm == SectionType.Detail)
            {
                s = (Section)_RD_pm.Host.CreateComponent(typeof(Detail), "Detail");
                height_pm = 192;
            }
            else if (sType_pm == SectionType.GroupFooter)
            {
                s = (Section)_RD_pm.Host.CreateComponent(typeof(GroupFooter));
            }
            else if (sType_pm == SectionType.PageFooter)
            {
                s = (Section)_RD_pm.Host.CreateComponent(typeof(PageFooter), "PageFooter");
            }
            else if (sType_pm == SectionType.ReportFooter)
            {
                s = (Section)_RD_pm.Host.CreateComponent(typeof(ReportFooter), "ReportFooter");
            }
            else
            {
                s = null;
                return 0;
            }
            s.Height = (float)height_pm;
            // Inserted before its designer is created, because AddDesignerSection_pm inserts at
            // the same index.
            _Sections_pm.Insert(index_pm, s);
            // Reports a change on the report so the designer sees the document as modified.
            ForceReportUpdate();
            // top_pm is 0 from AddSection; its restacking loop sets the real positions afterwards.
            return AddDesignerSection_pm(s, top_pm, ScrollPosition.X, index_pm);
        }

        /// <summary>
        /// Writes IsDirty back with its current value through the property descriptor, so a change
        /// on the report goes through the designer's change notifications without any value
        /// changing.
        /// </summary>
        private void ForceReportUpdate()
        {
            TypeDescriptor.GetProperties(Report)["IsDirty"].
                SetValue(Report, Report.IsDirty);
        }

        ///<exclude/>
        internal void RemoveSection()
        {
            // Deletes the selected section together with its partner: a group header with its
            // footer, a report header with the report footer, a page header with the page footer.
            // sIndex is the first of the pair, and eIndex is the second's position after the first
            // has been removed. Reached from Delete Section, which is off for the detail.
            int sIndex = 0;
            int eIndex = 0;
            int top_pm;
            Section sect;
            Section sect2;
            int count = _Sections_pm.Count;

            if (SelectionUI.SectionSelected.Type == SectionType.GroupHeader)
            {
                // From a group header: its footer mirrors it at count - 1 - sIndex, one less once
                // the header is gone. Example with PageHeader, GroupHeader, Detail, GroupFooter,
                // PageFooter: sIndex = 1 and eIndex = 5 - 1 - 2 = 2, where the footer sits after
                // the removal.
                sIndex = _Sections_pm.IndexOf(SelectionUI.SectionSelected);
                eIndex = count - sIndex - 2;
                _IsResetGroupList_pm = true;
            }
            else if (SelectionUI.SectionSelected.Type == SectionType.GroupFooter)
            {
                // From a group footer: eIndex is the footer's position once the header before it
                // is gone, and sIndex its mirror. Example: footer at 3 in a five-section list
                // gives eIndex = 2 and sIndex = 5 - 2 - 2 = 1.
                eIndex = _Sections_pm.IndexOf(SelectionUI.SectionSelected) - 1;
                sIndex = count - eIndex - 2;
                _IsResetGroupList_pm = true;
            }
            else if (SelectionUI.SectionSelected.Type == SectionType.ReportHeader
                || SelectionUI.SectionSelected.Type == SectionType.ReportFooter)
            {
                sIndex = 0;
                // Pairs are found by type through IndexOf, whichever of the two was selected.
                eIndex = _Sections_pm.IndexOf(SectionType.ReportFooter) - 1;
            }
            else if (SelectionUI.SectionSelected.Type == SectionType.PageHeader
                 || SelectionUI.SectionSelected.Type == SectionType.PageFooter)
            {
                sIndex = _Sections_pm.IndexOf(SectionType.PageHeader);
                eIndex = _Sections_pm.IndexOf(SectionType.PageFooter) - 1;
            }

            this.SuspendLayout();
            top_pm = _DesignSections_pm[sIndex].Top;
            count = count - 3;
            // Both lists remove the same two positions in the same order, first sIndex and then
            // eIndex, so they stay aligned.
            _DesignSections_pm.RemoveAt(sIndex);

            sect = _Sections_pm[sIndex];
            _Sections_pm.RemoveAt(sIndex);
            _DesignSections_pm.RemoveAt(eIndex);
            sect2 = _Sections_pm[eIndex];
            _Sections_pm.RemoveAt(eIndex);

            // transaction remove section
            using (DesignerTransaction tr_pm = 
                _RD_pm.Host.CreateTransaction("Delete-Section " + sect.Name + " / " + sect2.Name))
            {
                // Cleared so OnComponentRemoved doesn't queue the sections already taken out of
                // the lists above.
                _IsVsInternal_pm = false;

                // Each section is destroyed together with each control it holds.
                _RD_pm.Host.DestroyComponent(sect);
                foreach (obtaDexControl c_pm in sect.Controls)
                {
                    _RD_pm.Host.DestroyComponent(c_pm);
                }
                _RD_pm.Host.DestroyComponent(sect2);
                foreach (obtaDexControl c_pm in sect2.Controls)
                {
                    _RD_pm.Host.DestroyComponent(c_pm);
                }

                tr_pm.Commit();
                _IsVsInternal_pm = true;
            }

            // The scroll area shrinks first, then restacking restarts from ScrollPosition.Y, as
            // DoVScroll_pm does, and renumbers every designer.
            SetScrollMinHeight_pm();
            SetScrollY();
            int index = 0;
            top_pm = ScrollPosition.Y;
            foreach (DesignerSection item in _DesignSections_pm)
            {
                item.Index = index;
                top_pm = item.OnChangedTop(top_pm);
                index++;
            }
            this.Invalidate();
            this.ResumeLayout(true);

            OnLayoutChanged(LayoutChangedType.SectionDelete);
        }

        /// <summary>
        /// Order matters: rulers and band, then section bodies and overlays, then the sizer bar
        /// during a height drag, and last the cross-section controls, so they draw over every
        /// section.
        /// </summary>
        private void DesignerPaint_pm(Object sender_pm, PaintEventArgs e)
        {
            PaintTopRuler_pm(sender_pm, e);
            PaintSideBand_pm(sender_pm, e);
            PaintSection_pm(sender_pm, e);            
            // The bar is drawn only while a sizer drag is running.
            if (_IsMouseDownHSizer_pm)
            {
                PaintSizer_pm(_HsizerRect_pm, e);
            }

            #region draw cross section control
            Graphics g = e.Graphics;
            Region clip = g.Clip;
            // Clipped below the top ruler and right of the side ruler (22 pixels each), which a
            // scrolled control passes under. Rendering also rebuilds the hit-test shapes, so
            // HitTestCSC_pm only finds what was visible in the last paint.
            Rectangle clipBounds = new Rectangle(22, 22, this.Width, this.Height);
            g.SetClip(clipBounds);
            foreach (obtaDexControl item in Report.CrossSectionControls)
            {
                if (item.Type == ControlType.CrossSectionBox)
                {
                    RenderCrossSectionBox((CrossSectionBox)item, e);
                }
                else if (item.Type == ControlType.CrossSectionLine)
                {
                    RenderCrossSectionLine((CrossSectionLine)item, e);
                }
            }
            g.Clip = clip;
            #endregion
        }

        /// <summary>
        /// Draws the 22-pixel strip across the top, the report tab square in its corner, and the
        /// ruler marks, which are clipped to a 14-pixel band right of the corner.
        /// </summary>
        private void PaintTopRuler_pm(Object sender_pm, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            
            // The strip spans the full panel width; the side band below the corner comes from
            // PaintSideBand_pm.
            g.FillRectangle(SystemBrushes.Control, 0, 0, this.Width, 22);
            g.DrawRectangle(SystemPens.GrayText, _ReportPropTab_pm);

            Region clip = g.Clip;
            e.Graphics.SetClip(new Rectangle(22, 4, this.Width, 14));
            DrawTopRuler_pm(g);
            g.Clip = clip;
        }

        /// <summary>
        /// Fills the 22-pixel strip along the left edge below the ruler.
        /// </summary>
        private void PaintSideBand_pm(Object sender_pm, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Control, 0, 22, 22, this.Height);
        }

        /// <summary>
        /// Paints every section body, then one overlay picked by state: selection frames when
        /// controls are selected, else the add-control preview while dragging a new control, else
        /// the rubber band. The clip keeps all of it below the top ruler.
        /// </summary>
        private void PaintSection_pm(Object sender_pm, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Region s = g.Clip;

            Rectangle rect = new Rectangle(0, 22, this.Width, this.Height);
            g.SetClip(rect);

            foreach (Object item in _DesignSections_pm)
            {
                ((DesignerSection)item).OnPaint(g);
            }

            if (SelectionUI.ControlCount > 0)
            {
                Region cr = g.Clip;
                Matrix m = e.Graphics.Transform;

                // During a move or resize drag the preview rectangle is drawn before the selection
                // frame.
                if (_IsMouseDownControl_pm | _IsMouseDownCSizer_pm)
                    SelectionUI.DrawMouseResizeRect(e.Graphics);
                SelectionUI.DrawSelectionFrame(e.Graphics);

                g.Transform = m;
                g.Clip = cr;
            }
            else if (AddControlUI.IsAddControl && AddControlUI.IsDragging)
            {
                Region cr = g.Clip;
                Matrix m = e.Graphics.Transform;
                // An ordinary new control is clipped to its start section's body; cross-section
                // controls can reach into other sections, so they are not clipped.
                if (AddControlUI.ControlType != ControlType.CrossSectionBox
                    && AddControlUI.ControlType != ControlType.CrossSectionLine)
                {
                    g.SetClip(AddControlUI.StartSection.ClipBody, CombineMode.Intersect);
                }
                // Drawn in the start section's coordinates, because StartPoint and EndPoint were
                // taken relative to its TranslatePoint.
                g.TranslateTransform(AddControlUI.StartSection.TranslatePoint.X, 
                    AddControlUI.StartSection.TranslatePoint.Y);
                AddControlUI.DrawSelection(g);

                g.Transform = m;
                g.Clip = cr;
            }
            else if (_IsSelRect_pm)
            {
                // Dashed outline: 3 pixels drawn, 2 skipped.
                float[] dashes = { 3, 2, 3, 2 };
                using (Pen p = new Pen(Color.Black, 1))
                {
                    p.DashPattern = dashes;
                    e.Graphics.DrawRectangle(p, _SelRect_pm.X, _SelRect_pm.Y,
                            _SelRect_pm.Width, _SelRect_pm.Height);
                }
            }
            e.Graphics.Clip = s;
        }

        /// <summary>
        /// Draws the sizer preview bar in black at alpha 150 so the sections under it stay visible;
        /// the clip keeps it out of both rulers.
        /// </summary>
        private void PaintSizer_pm(Rectangle SizerRect_pm, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Region savedClip_pm = g.Clip;
            g.SetClip(new Rectangle(22, 22, this.Width, this.Height));
            using (SolidBrush br = new SolidBrush(Color.FromArgb(150, Color.Black)))
            {
                g.FillRectangle(br, SizerRect_pm);
            }
            e.Graphics.Clip = savedClip_pm;
        }

        /// <summary>
        /// Draws one tick per grid step, with a medium tick every 4 steps and a number every 8. In
        /// inches the step is 12 pixels, so the numbers come every 96 pixels (one inch), with the
        /// medium tick at 48 pixels and a small tick on each other step. The loop starts one step
        /// in, offset by the horizontal scroll position.
        /// </summary>
        private void DrawTopRuler_pm(Graphics g)
        {            
            int n = 11;
            float s;
            // The first designer's right edge marks where the report ends; the ruler is filled
            // white up to it and in workspace colour beyond.
            float width = _DesignSections_pm[0].Right;
            int scrollx_pm = ScrollPosition.X;

            // 내부
            g.FillRectangle(SystemBrushes.Window, (float)22, 4, width, 14);
            g.FillRectangle(SystemBrushes.AppWorkspace, width, 4, (float)this.Width, 14);

            width = 0;

            // In centimetres the step is 12 / 2.54, about 4.72 pixels, so 8 steps are about 37.8
            // pixels, one centimetre at 96 pixels per inch.
            float incr = _GridSize_pm / (Report.ReportUnits == ReportUnits.Centimeter ? 2.54f : 1);
            // Half-length of the medium tick: 3 pixels for inches, 1 for centimetres.
            int rIndex = Report.ReportUnits == ReportUnits.Centimeter ? 1 : 3;

            int h = 1;
            int t = 0;
            // t counts steps since the last number. Step 4 gets the medium tick, step 8 the number
            // h, and all other steps a small tick only when units are inches, so centimetre rulers
            // show just numbers and half-centimetre ticks.
            for (float i = incr + scrollx_pm; i <= this.Width; i += incr)
            {
                t++;
                if (t == 4)
                {
                    //작은눈금
                    g.DrawLine(SystemPens.WindowText, i, n - rIndex, i, n + rIndex);
                }
                else if (t == 8)
                {
                    s = g.MeasureString(h.ToString(), _FntRuler_pm).Height;
                    width = g.MeasureString(h.ToString(), _FntRuler_pm).Width;
                    g.DrawString(Math.Abs(h).ToString(), _FntRuler_pm, SystemBrushes.ControlText,
                        i - width / 2.2f, n - s / 2.2f);
                    h += 1;
                    t = 0; // 초기화
                }
                else
                {
                    if (Report.ReportUnits == ReportUnits.Inch)
                        g.DrawLine(SystemPens.WindowText, i, n - 1, i, n + 1);
                }
            }
        }

        /// <summary>
        /// Repaints the given area, or the whole panel when the rectangle is empty, and paints at
        /// once through Update instead of waiting for the message queue.
        /// </summary>
        internal void InvalidateDesigner(Rectangle invalid_pm)
        {
            if (invalid_pm.IsEmpty)
                this.Invalidate();
            else
                this.Invalidate(invalid_pm);
            this.Update();
        }

        /// <summary>
        /// Takes the focus so arrow, Tab and edit keys reach WndProc. ContextMenu is cleared so
        /// only the menu the section handlers set for this press can show.
        /// </summary>
        private void DesignerMouseDown_pm(Object sender_pm, MouseEventArgs e)
        {
            this.Focus();
            Point pt_pm = new Point(e.X, e.Y);
            this.ContextMenu = null;

            // A press on the report tab selects the report; any other press goes to the first
            // section designer that claims it.
            if (_ReportPropTab_pm.Contains(pt_pm))
            {
                this.Cursor = Cursors.Hand;
                SelectionUI.UpdateSelService(
                    new Object[] { Report },
                    SelectionTypes.Replace);
            }
            else
                RaiseMouseEvents_pm(e, MouseState.Down);
        }

        /// <summary>
        /// Ends whichever drag is running, checked in this order: rubber band, height sizer,
        /// new-control drag, control move, handle resize. The captured section is released first.
        /// </summary>
        private void DesignerMouseUp_pm(Object sender_pm, MouseEventArgs e)
        {
            _LockedSection_pm = null;

            if (_IsSelRect_pm)
                DoSelectBySelRect_pm();
            else if (_IsMouseDownHSizer_pm)
            {
                _IsMouseDownHSizer_pm = false;
                OnHsizeMouseUp_pm();
            }
            else if (AddControlUI.IsAddControl && AddControlUI.IsDragging)
            {
                // For cross-section controls the end point is taken from the release position
                // before the control is created.
                UpdateCrossSectionControl_pm(e);
                DoAddControl_pm();
            }
            else if (_IsMouseDownControl_pm)
            {
                _IsMouseDownControl_pm = false;
                SelectionUI.ComponentMouseUp();
            }
            else if (_IsMouseDownCSizer_pm)
            {
                _IsMouseDownCSizer_pm = false;
                SelectionUI.SizerButtonMouseUp();
            }
        }

        /// <summary>
        /// For cross-section controls, finds the section under the release point by Y alone and
        /// sets EndSection and an EndPoint relative to that section's bounds.
        /// </summary>
        private void UpdateCrossSectionControl_pm(MouseEventArgs e)
        {
            if (AddControlUI.ControlType == ControlType.CrossSectionBox
                    || AddControlUI.ControlType == ControlType.CrossSectionLine)
            {
                bool overSection_pm = false;
                foreach (DesignerSection item in _DesignSections_pm)
                {
                    // The loop doesn't stop at a match, so where one section's Bottom equals the
                    // next one's Y, the later section wins.
                    Rectangle bounds_pm = item.BoundSection;
                    if (e.Y >= bounds_pm.Y && e.Y <= bounds_pm.Bottom)
                    {
                        AddControlUI.EndSection = item;
                        AddControlUI.EndPoint = new Point(e.X - bounds_pm.X, e.Y - bounds_pm.Y);
                        overSection_pm = true;
                    }
                }
                // Below every section the end is pinned to the last section at its full height.
                // Example: last section bounds at Y 400, height 60, release at Y 500 gives
                // EndPoint (e.X - X, 60).
                if (!overSection_pm)// it means that mouse is out of area.
                {
                    DesignerSection lastSection = _DesignSections_pm[_DesignSections_pm.Count - 1];
                    Rectangle bounds_pm = lastSection.BoundSection;
                    AddControlUI.EndSection = lastSection;
                    AddControlUI.EndPoint = new Point(e.X - bounds_pm.X, bounds_pm.Height);
                }
            }
        }

        /// <summary>
        /// Creates the control described by AddControlUI, selects it when one was created, then
        /// clears the add state. ControlAdd is raised even when no control resulted.
        /// </summary>
        private void DoAddControl_pm()
        {
            this.Cursor = Cursors.Default;
            AddControlUI.IsAddControl = false;
            // Tells the toolbox the selected item has been used.
            _RD_pm.ToolService.SelectedToolboxItemUsed();
            obtaDexControl c_pm;
            // The report width bounds the new control; the flag goes by reference so the add can
            // change it around its own transaction.
            AddControlUI.DoAddControl((int)Report.ReportWidth, null, out c_pm, ref _IsVsInternal_pm);
            // The start section's body is redrawn with the new control before the selection moves
            // to it.
            if (c_pm != null)
            {
                AddControlUI.StartSection.DoBody();
                SelectionUI.ControlSelected = c_pm;
                SelectionUI.DesignSection = AddControlUI.StartSection;
                SelectionUI.UpdateSelService(new Object[] { c_pm }, SelectionTypes.Replace);
            }
            AddControlUI.Reset();
            OnLayoutChanged(LayoutChangedType.ControlAdd);
        }

        /// <summary>
        /// Routes mouse moves: the sizer drag first, then a cross-section add drag handled here
        /// because it can cross sections, otherwise the captured section, the report tab or the
        /// section under the mouse.
        /// </summary>
        private void DesignerMouseMove_pm(Object sender_pm, MouseEventArgs e)
        {
            Point pt_pm = new Point(e.X, e.Y);
            
            if (_IsMouseDownHSizer_pm)
                OnHsizeMouseMove_pm(e.X, e.Y);
            else if (AddControlUI.IsAddControl
                && (AddControlUI.ControlType == ControlType.CrossSectionBox
                    || AddControlUI.ControlType == ControlType.CrossSectionLine))
            {                
                AddControlUI.Invalidate();
                DesignerSection ds = AddControlUI.StartSection;
                // No start section yet means the button hasn't been pressed, so there is no
                // preview to move.
                if (ds == null)
                    return;

                // Snaps to a 6-pixel grid, rounding up: an offset of 25 gives Math.Ceiling(25 / 6)
                // * 6 = 30, and 24 stays 24.
                AddControlUI.EndPoint = new PointF((float)(Math.Ceiling((e.X - ds.TranslatePoint.X) / 6d) * 6),
                    (float)(Math.Ceiling((e.Y - ds.TranslatePoint.Y) / 6d) * 6));
                AddControlUI.InvalidUpdate();
            }
            else
            {
                // A section that captured the mouse on press gets every move, even one outside its
                // bounds.
                if (_LockedSection_pm != null)
                    _LockedSection_pm.LockedMouseMoveEvent(e);
                else if (_ReportPropTab_pm.Contains(pt_pm))
                {
                    this.Cursor = Cursors.Hand;
                }
                else if (!RaiseMouseEvents_pm(e, MouseState.Move))
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Opens the rich-text editor for a selected RichText control.
        /// </summary>
        private void DesignerDoubleClick_pm(Object sender_pm, System.EventArgs e)
        {

            if (SelectionUI.ControlSelected != null)
            {
                if (SelectionUI.ControlSelected.Type == ControlType.RichText)
                {
                    InitializeRTF_pm((obtaDexRichText)SelectionUI.ControlSelected, true);
                }
            }
        }

        /// <summary>
        /// Offers the event to each designer from top to bottom; the first that handles it stops
        /// the search. False means none did, and the caller resets the cursor.
        /// </summary>
        private bool RaiseMouseEvents_pm(MouseEventArgs e, MouseState state_pm)
        {
            foreach (Object item in _DesignSections_pm)
            {
                if (((DesignerSection)item).RaiseMouseEvents(e, state_pm))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the cursor on a ruler unless a move or resize drag is running.
        /// </summary>
        private void MouseMoveRuler_pm(Object sender_pm, MouseEventArgs e)
        {
            if (!_IsMouseDownControl_pm & !_IsMouseDownCSizer_pm)
                this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Over a band, shows the resize cursor when a selection handle is under the mouse; during
        /// a control move nothing changes.
        /// </summary>
        private void MouseMoveBand_pm(Object sender_pm, MouseEventArgs e)
        {
            if (!_IsMouseDownControl_pm)
            {
                // SizerButtonMouseMove also serves as the hit test for selection handles.
                if (SelectionUI.SizerButtonMouseMove(sender_pm, e))
                    SelectionUI.SetSizerButtonCursor();
                else if (!_IsMouseDownCSizer_pm)
                    this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// A left press on a selection handle starts a resize unless only Shift is held; any other
        /// band press selects the section and shows the section menu.
        /// </summary>
        private void MouseDownBand_pm(Object sender_pm, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && 
                Control.ModifierKeys != Keys.Shift &&
                SelectionUI.SizerButtonMouseDown(sender_pm, e))
            {
                _IsMouseDownCSizer_pm = true;
            }
            else
                SetDesignSection((DesignerSection)sender_pm);
        }

        /// <summary>
        /// Makes ds the current section, selects its Section component, and sets up the section
        /// menu for a band click, where Paste is off.
        /// </summary>
        internal void SetDesignSection(DesignerSection ds)
        {
            SelectionUI.DesignSection = ds;
            SelectionUI.UpdateSelService(
                new Object[] { ds.Section },
                SelectionTypes.Replace);
            ValidateContextMenu_pm(ds, _sContextMenu_pm, true, true);
            this.ContextMenu = _sContextMenu_pm;
        }

        /// <summary>
        /// With a toolbox item selected, only the add-control preview is updated. Otherwise the
        /// move goes, in order, to the rubber band, a handle resize, the handle cursor, a control
        /// move, or the hover cursor.
        /// </summary>
        private void MouseMoveBody_pm(Object sender_pm, MouseEventArgs e)
        {
            DesignerSection ds = (DesignerSection)sender_pm;

            // QueryToolStatus_pm also sets the toolbox cursor while a tool is selected.
            if (QueryToolStatus_pm())
            {
                if (AddControlUI.IsAddControl && AddControlUI.IsDragging)
                {
                    AddControlUI.Invalidate();

                    AddControlUI.EndPoint = new PointF((float)(Math.Ceiling((e.X - ds.TranslatePoint.X) / 6d) * 6),
                        (float)(Math.Ceiling((e.Y - ds.TranslatePoint.Y) / 6d) * 6));
                    AddControlUI.InvalidUpdate();
                }
            }
            else
            {
                // pt_pm is in section coordinates for HitTest_pm; HitTestCSC_pm takes the panel
                // coordinates directly.
                Point pt_pm = ds.PointToSection(e.X, e.Y);
                // The rubber band only grows while the left button is held.
                if (_IsSelRect_pm && e.Button == MouseButtons.Left)
                {
                    SetSelRectF_pm(this, e);
                }
                else if (_IsMouseDownCSizer_pm)
                    SelectionUI.SizerButtonMouseMove(sender_pm, e);
                else if (SelectionUI.SizerButtonMouseMove(sender_pm, e) && !_IsMouseDownControl_pm)
                    SelectionUI.SetSizerButtonCursor();
                else if (_IsMouseDownControl_pm)
                    SelectionUI.ComponentMouseMove(e);
                else
                {
                    //contain test
                    if (HitTest_pm(pt_pm, ds.Section.Controls) != null ||
                        HitTestCSC_pm(e.X, e.Y) != null)
                        this.Cursor = Cursors.SizeAll;
                    else
                        this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Handles a press on a section body: a selection handle starts a resize; a left press with
        /// a toolbox tool starts an add drag; otherwise the control under the mouse is selected and
        /// a move, a rubber band or a context menu is prepared.
        /// </summary>
        private void MouseDownBody_pm(Object sender_pm, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && 
                Control.ModifierKeys != Keys.Shift &&
                SelectionUI.SizerButtonMouseDown(sender_pm, e))
            {
                _IsMouseDownCSizer_pm = true;
            }
            else
            {
                DesignerSection ds = (DesignerSection)sender_pm;
                DesignerSection preDS = SelectionUI.DesignSection;

                // Captures the mouse for this section until mouse-up, so a drag leaving its bounds
                // still reaches it.
                this._LockedSection_pm = ds;
                SelectionUI.DesignSection = ds;

                // Toolbox tool selected: the add drag starts at the snapped press point, and the
                // section becomes the selection while dragging.
                if (e.Button == MouseButtons.Left && QueryToolStatus_pm())
                {
                    UpdateToolService_pm();
                    AddControlUI.IsDragging = true;
                    AddControlUI.StartSection = ds;

                    // Snapped the same way as the moving end point, rounding up to 6 pixels.
                    AddControlUI.StartPoint = new PointF(
                        (float)(Math.Ceiling((e.X - ds.TranslatePoint.X) / 6d) * 6),
                        (float)(Math.Ceiling((e.Y - ds.TranslatePoint.Y) / 6d) * 6));
                    SelectionUI.UpdateSelService(new Object[] { ds.Section }, SelectionTypes.Replace);
                }
                else
                {
                    Point pt_pm = ds.PointToSection(e.X, e.Y);

                    // Cross-section controls are tested first because they are painted over the
                    // section bodies.
                    obtaDexControl cc = this.HitTestCSC_pm(e.X, e.Y);
                    if (cc != null)
                        SelectionUI.ControlSelected = cc;
                    else
                        SelectionUI.ControlSelected = HitTest_pm(pt_pm, ds.Section.Controls);

                    // The press point snapped to 6 pixels in section coordinates, handed to the
                    // selection service for the move that may follow.
                    SelectionUI.DestPoint = new Point(
                        (int)(Math.Ceiling((e.X - ds.TranslatePoint.X) / 6d) * 6),
                        (int)(Math.Ceiling((e.Y - ds.TranslatePoint.Y) / 6d) * 6));

                    if (e.Button == MouseButtons.Left)
                    {
                        if (Control.ModifierKeys != Keys.Shift &&
                            SelectionUI.SizerButtonMouseDown(sender_pm, e))
                        {
                            _IsMouseDownCSizer_pm = true;
                        }
                        else if (SelectionUI.ControlSelected != null)
                        {
                            // When the press lands in another section than the current one, the
                            // selection service is told before the move starts.
                            if (preDS != ds)
                                SelectionUI.OnSelectSection();

                            SelectionUI.ComponentMouseDown(e);
                            _IsMouseDownControl_pm = true;
                        }
                        else
                        {
                            // No control under the press: a rubber band starts at this panel point
                            // and the section is selected.
                            _IsSelRect_pm = true;
                            _SelPoint_pm.X = e.X;
                            _SelPoint_pm.Y = e.Y;
                            SelectionUI.UpdateSelService(new Object[] { ds.Section }, SelectionTypes.Replace);
                        }
                    }
                    else
                    {
                        // Any other button: a control under the mouse gets the press, else the
                        // section is selected; the menus below choose what is shown.
                        if (SelectionUI.ControlSelected != null)
                        {
                            SelectionUI.ComponentMouseDown(e);
                        }
                        else
                        {
                            SelectionUI.UpdateSelService(new Object[] { ds.Section }, SelectionTypes.Replace);
                        }
                    }

                    // A control under the mouse gets the control menu, otherwise the section menu
                    // with Paste possible because this isn't a band click.
                    if (SelectionUI.ControlSelected != null)
                    {
                        ValidateContextMenu_pm(ds, _cContextMenu_pm, false, false);
                        this.ContextMenu = _cContextMenu_pm;
                    }
                    else
                    {
                        ValidateContextMenu_pm(ds, _sContextMenu_pm, true, false);
                        this.ContextMenu = _sContextMenu_pm;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the selected toolbox item to ControlType by its display name and turns add mode on.
        /// A name with no match still turns add mode on but keeps the previous ControlType.
        /// </summary>
        private void UpdateToolService_pm()
        {
                // Only items of the "DataReports" category are considered.
                if (_RD_pm.ToolService.SelectedCategory == "DataReports")
                {
                    System.Drawing.Design.ToolboxItem ti_pm = _RD_pm.ToolService.GetSelectedToolboxItem();
                    if (ti_pm != null)
                    {
                        AddControlUI.IsAddControl = true;
                        if (ti_pm.DisplayName == "Label")
                            AddControlUI.ControlType = ControlType.Label;
                        else if (ti_pm.DisplayName == "TextBox")
                            AddControlUI.ControlType = ControlType.Text;
                        else if (ti_pm.DisplayName == "Barcode")
                            AddControlUI.ControlType = ControlType.Barcode;
                        else if (ti_pm.DisplayName == "CheckBox")
                            AddControlUI.ControlType = ControlType.CheckBox;
                        else if (ti_pm.DisplayName == "Picture")
                            AddControlUI.ControlType = ControlType.Picture;
                        else if (ti_pm.DisplayName == "Shape")
                            AddControlUI.ControlType = ControlType.Shape;
                        else if (ti_pm.DisplayName == "Line")
                            AddControlUI.ControlType = ControlType.Line;
                        else if (ti_pm.DisplayName == "RichText")
                            AddControlUI.ControlType = ControlType.RichText;
                        else if (ti_pm.DisplayName == "SubReport")
                            AddControlUI.ControlType = ControlType.SubReport;
                        else if (ti_pm.DisplayName == "Chart")
                            AddControlUI.ControlType = ControlType.Chart;
                        else if (ti_pm.DisplayName == "CrossSectionBox")
                            AddControlUI.ControlType = ControlType.CrossSectionBox;
                        else if (ti_pm.DisplayName == "CrossSectionLine")
                            AddControlUI.ControlType = ControlType.CrossSectionLine;
                        else if (ti_pm.DisplayName == "PageBreak")
                            AddControlUI.ControlType = ControlType.PageBreak; 
                    }
                }
        }

        /// <summary>
        /// True when a "DataReports" toolbox item is selected, in which case the toolbox cursor is
        /// also set.
        /// </summary>
        private bool QueryToolStatus_pm()
        {
            if (_RD_pm.ToolService != null &&
                _RD_pm.ToolService.SelectedCategory == "DataReports")
            {
                if (_RD_pm.ToolService.GetSelectedToolboxItem() != null)
                {
                    _RD_pm.ToolService.SetCursor();
                    return true;
                }
            }
            return false;
        }

        private void MouseOverHSizer_pm(Object sender_pm, MouseEventArgs e)
        {
            this.Cursor = Cursors.SizeNS;
        }

        /// <summary>
        /// Starts a height drag of the pressed section: the sizer bar starts at that section's
        /// HSizerTop, and the section is selected if it wasn't.
        /// </summary>
        private void MouseDownHSizer_pm(Object sender_pm, MouseEventArgs e)
        {
            DesignerSection ds = (DesignerSection)sender_pm;
            _eY_pm = e.Y;
            _IsMouseDownHSizer_pm = true;
            _VHSizerSection_pm = ds;
            // _eY_pm holds the press Y so the first move is measured from here.
            _HsizerRect_pm.Y = _VHSizerSection_pm.HSizerTop;
            this.Cursor = Cursors.HSplit;

            if (SelectionUI.DesignSection != ds)
            {
                SelectionUI.DesignSection = ds;
                SelectionUI.UpdateSelService(
                    new Object[] { ds.Section },
                    SelectionTypes.Replace);
            }
        }

        /// <summary>
        /// The slider sits at the top of a section; pressing it resizes the section above (Index -
        /// 1), while the pressed section becomes the selection.
        /// </summary>
        private void MouseDownSlider_pm(Object sender_pm, MouseEventArgs e)
        {
            DesignerSection ds = (DesignerSection)sender_pm;
            _eY_pm = e.Y;
            _IsMouseDownHSizer_pm = true;
            _VHSizerSection_pm = (DesignerSection)_DesignSections_pm[ds.Index - 1];
            _HsizerRect_pm.Y = _VHSizerSection_pm.HSizerTop;

            if (SelectionUI.DesignSection != ds)
            {
                SelectionUI.DesignSection = ds;
                SelectionUI.UpdateSelService(
                    new Object[] { ds.Section },
                    SelectionTypes.Replace);
            }
        }

        /// <summary>
        /// Returns the topmost control of cColl_pm containing pt_pm, or null. Each control's shape
        /// is built as a path in section coordinates and tested.
        /// </summary>
        private obtaDexControl HitTest_pm(Point pt_pm, obtaDexControlCollection cColl_pm)
        {
            int count_pm = cColl_pm.Count;
            // Searches from the last control back, so where controls overlap, the one later in the
            // collection wins.
            for (int i = count_pm - 1; i >= 0; i--)
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    obtaDexControl c_pm = (obtaDexControl)cColl_pm[i];
                    // A line gets a thin quadrilateral about two pixels wide around it, so it can
                    // be hit although it has no area.
                    if (c_pm.Type == ControlType.Line)
                    {
                        obtaDexLine l_pm = (obtaDexLine)cColl_pm[i];
                        path.StartFigure();
                        path.AddLine(l_pm.X1 + 1, l_pm.Y1 - 1, l_pm.X2 + 1, l_pm.Y2 - 1);
                        path.AddLine(l_pm.X2 + 1, l_pm.Y2 - 1, l_pm.X2 - 1, l_pm.Y2 + 1);
                        path.AddLine(l_pm.X2 - 1, l_pm.Y2 + 1, l_pm.X1 - 1, l_pm.Y1 + 1);
                        path.AddLine(l_pm.X1 - 1, l_pm.Y1 + 1, l_pm.X1 + 1, l_pm.Y1 + 1);
                        path.CloseFigure();
                    }
                    else
                    {
                        path.AddRectangle(c_pm.Bounds);
                    }

                    // With margins shown the bodies are offset by the left margin, in inches times
                    // 96, so the shape is moved the same way before testing.
                    if (Report.ShowMargin) // left margin
                    {
                        Matrix m = new Matrix();
                        m.Translate(Report.Margins.Left * 96, 0);
                        path.Transform(m);
                    }

                    if (path.IsVisible(pt_pm))
                        return c_pm;
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds _SelRect_pm from the anchor and the mouse so width and height stay
        /// non-negative, then asks the selection service to repaint. Example: anchor (100, 50) and
        /// mouse (60, 80) give X 60, width 40, Y 50, height 30.
        /// </summary>
        private void SetSelRectF_pm(Object sender_pm, MouseEventArgs e)
        {
            Rectangle union_pm = _SelRect_pm;

            if (_SelPoint_pm.X <= e.X)
            {
                _SelRect_pm.X = _SelPoint_pm.X;
                _SelRect_pm.Width = e.X - _SelPoint_pm.X;
            }
            else
            {
                _SelRect_pm.X = e.X;
                _SelRect_pm.Width = _SelPoint_pm.X - e.X;
            }
            if (_SelPoint_pm.Y <= e.Y)
            {
                _SelRect_pm.Y = _SelPoint_pm.Y;
                _SelRect_pm.Height = e.Y - _SelPoint_pm.Y;
            }
            else
            {
                _SelRect_pm.Y = e.Y;
                _SelRect_pm.Height = _SelPoint_pm.Y - e.Y;
            }
            union_pm = Rectangle.Union(union_pm, _SelRect_pm);
            union_pm.Inflate(12, 12);
            SelectionUI.Invalidate(false);
        }

        /// <summary>
        /// Ends the rubber band: the selection service selects from the final rectangle, then the
        /// band is cleared and the panel repainted.
        /// </summary>
        private void DoSelectBySelRect_pm()
        {
            _IsSelRect_pm = false;
            SelectionUI.DoSelectBySelRect(_SelRect_pm);
            _SelRect_pm = Rectangle.Empty;
            InvalidateDesigner(new Rectangle());
        }

        private void DesignerPanelVScrolled_pm(System.Object sender_pm, ScrollEventArgs e)
        {
            DoVScroll_pm();
        }

        /// <summary>
        /// Restacks every designer from the vertical scroll position; each OnChangedTop takes its
        /// top and returns the next one.
        /// </summary>
        private void DoVScroll_pm()
        {
            int top_pm = ScrollPosition.Y;

            foreach (Object item in _DesignSections_pm)
            {
                top_pm = ((DesignerSection)item).OnChangedTop(top_pm);
            }
            this.Invalidate();
        }

        private void DesignerPanelHScrolled_pm(System.Object sender_pm, ScrollEventArgs e)
        {
            DoHScroll_pm();
        }

        /// <summary>
        /// Gives every designer the horizontal scroll position, then repaints.
        /// </summary>
        private void DoHScroll_pm()
        {
            foreach (DesignerSection ds in _DesignSections_pm)
            {
                ds.OnHScroll(ScrollPosition.X);
            }
            this.Invalidate();
        }

        /// <summary>
        /// Total layout height: each section adds its Height plus 20 pixels. Example: the LoadNew
        /// layout gives (20 + 36) + (20 + 192) + (20 + 36) = 324.
        /// </summary>
        private Int32 GetHeightSections_pm()
        {
            int height_pm = 0;
            foreach (Section s_pm in _Sections_pm)
            {
                height_pm = height_pm + (20 + (int)s_pm.Height);
            }
            return height_pm;
        }

        /// <summary>
        /// Moves the sizer bar by the mouse's movement since the last call, stopping at the
        /// section's BodyTop so a height below zero can't be dragged.
        /// </summary>
        private void OnHsizeMouseMove_pm(Int32 x_pm, Int32 y_pm)
        {
            int startp_pm = _VHSizerSection_pm.BodyTop;
            // Example with BodyTop 120: bar at 158, last Y 300, mouse at 290 moves the bar to 148.
            // A mouse at 200 from there would give 148 - 90 = 58, so the bar is clamped to 120 and
            // _eY_pm set to 120.
            if (_HsizerRect_pm.Y + (y_pm - _eY_pm) >= startp_pm)
            {
                _HsizerRect_pm.Y = _HsizerRect_pm.Y + (y_pm - _eY_pm);
                _eY_pm = y_pm;
            }
            else
            {
                _HsizerRect_pm.Y = startp_pm;
                _eY_pm = startp_pm;
            }
            DoHsizeMouseMove_pm();
            this.Invalidate();
        }

        /// <summary>
        /// Live preview: the sized section's ruler follows the bar and every designer below slides
        /// to follow, each returning the top for the next.
        /// </summary>
        private void DoHsizeMouseMove_pm()
        {
            int index_pm = _VHSizerSection_pm.Index;
            int top_pm = _HsizerRect_pm.Top;

            _VHSizerSection_pm.OnDragHsizerRulerHeight(_HsizerRect_pm.Top);
            for (int i = index_pm + 1; i < _DesignSections_pm.Count; i++)
            {
                top_pm = _DesignSections_pm[i].OnDragHSizerSliderTop(top_pm);
            }
        }

        /// <summary>
        /// Applies the drag on mouse-up as one transaction: new height = bar top minus BodyTop,
        /// e.g. 158 - 120 = 38. The change comes back through OnComponentChanged as "Height", which
        /// updates the designers.
        /// </summary>
        private void OnHsizeMouseUp_pm()
        {
            Section s_pm = _VHSizerSection_pm.Section;

            using (DesignerTransaction tr_pm = 
                _RD_pm.Host.CreateTransaction("Change-SectionHeight-" + _VHSizerSection_pm.Name))
            {
                TypeDescriptor.GetProperties(s_pm)["Height"].
                    SetValue(s_pm, (float)(_HsizerRect_pm.Top - _VHSizerSection_pm.BodyTop));
                tr_pm.Commit();
            }
        }

        /// <summary>
        /// Answers a "Height" change: the section's designer is resized, then the scroll area and
        /// every designer's position follow. A section without a designer is ignored.
        /// </summary>
        private void OnChangedSectionHeight_pm(Section s_pm)
        {
            DesignerSection ds = _DesignSections_pm[s_pm];
            if (ds != null)
            {
                _DesignSections_pm[ds.Index].OnChangedSectionHeight(IsShowGrid);
                SetScrollMinHeight_pm();
                SetScrollY();
                DoVScroll_pm();
            }
        }

        /// <summary>
        /// Answers a report width or page change: the scroll width is recomputed, then each
        /// designer gets the new width and the current horizontal scroll, and the panel paints at
        /// once.
        /// </summary>
        private void OnChangedReportWidth_pm()
        {
            int width_pm = Convert.ToInt32(Report.ReportWidth);
            SetScrollMinWidth_pm();
            SetScrollX();
            foreach (DesignerSection item in _DesignSections_pm)
            {
                item.OnChangedSectionWidth(width_pm, IsShowGrid);
                item.OnHScroll(ScrollPosition.X);
            }
            this.Invalidate();
            this.Update();
        }

        /// <summary>
        /// Collects group headers from the first half of the list, up to and including the detail
        /// at (count - 1) / 2. Example: PageHeader, GH1, GH2, Detail, GF2, GF1, PageFooter has
        /// count 7, so positions 0 to 3 are scanned, giving [GH1, GH2].
        /// </summary>
        private void setGroupList_pm()
        {
            Section s_pm;
            Int32 iCountSect = (_Sections_pm.Count - 1) / 2;
            ArrayList listSect = new ArrayList();

            for (int i = 0; i <= iCountSect; i++)
            {
                s_pm = _Sections_pm[i];
                if (s_pm.Type == SectionType.GroupHeader)
                    listSect.Add(s_pm);

            }
            if (listSect.Count > 0)
            {
                _GroupList_pm = new Section[listSect.Count];
                listSect.CopyTo(0, _GroupList_pm, 0, listSect.Count);
            }
            else
                _GroupList_pm = new Section[0];
            _IsResetGroupList_pm = false;
        }

        /// <summary>
        /// Shows the group order dialog when there are at least two groups, and applies the
        /// returned order on OK.
        /// </summary>
        internal void ReOrderGroup()
        {

            if (_IsResetGroupList_pm)
                setGroupList_pm();
            if (_GroupList_pm.Length > 1)
            {
                IGroupOrderDialog _frmGroupOrder =GroupOrderForm;
                _frmGroupOrder.GroupList = _GroupList_pm;
                if (_frmGroupOrder.ShowDialogEx() == DialogResult.OK)
                    DoReOrderGroup_pm(_GroupList_pm, _frmGroupOrder.GroupList);
            }
        }

        /// <summary>
        /// Applies a new group order taken from the caller. The cached _GroupList_pm is read as the
        /// current order, so it has to match the layout, and curGroupList_pm has to hold the same
        /// headers.
        /// </summary>
        internal void ReOrderGroup(Section[] curGroupList_pm)
        {
            DoReOrderGroup_pm(_GroupList_pm, curGroupList_pm);
        }

        /// <summary>
        /// Moves every header and its mirrored footer to their new positions, then stores each
        /// header's new position in its Index within one transaction, and restacks the group block.
        /// Worked example below.
        /// </summary>
        private void DoReOrderGroup_pm(Section[] prevGroupList_pm, Section[] curGroupList_pm)
        {
            int ipos = (_Sections_pm.Count - 1) / 2;
            // sIndex is the outermost header and eIndex the outermost footer. Example: PageHeader,
            // GH1, GH2, Detail, GF2, GF1, PageFooter with two groups gives sIndex 1 and eIndex 1 +
            // 4 = 5.
            int sIndex = _Sections_pm.IndexOf(prevGroupList_pm[0]);
            int eIndex = sIndex + (2 * prevGroupList_pm.Length);
            int headIndex;
            int footIndex;
            int tmpPosition;
            int top_pm;
            Section s;
            ArrayList vsGroupList = new ArrayList();

            this.SuspendLayout();
            top_pm = _DesignSections_pm[sIndex].Top;
            for (int i = 0; i < curGroupList_pm.Length; i++)
            {
                headIndex = sIndex + i;
                footIndex = eIndex - i;

                // The i-th header of the new order goes to sIndex + i and its footer to eIndex -
                // i. Moves inside the header block don't shift positions after the detail, so the
                // footer can still be found by mirroring the header's old position.
                tmpPosition = _Sections_pm.IndexOf(curGroupList_pm[i]);

                s = _Sections_pm[tmpPosition];
                vsGroupList.Add(new vsGroupIndex(headIndex, (GroupHeader)s));
                ReOrderList_pm(s, tmpPosition, headIndex);

                // Mirror around the detail at ipos. Example with new order [GH2, GH1]: GH2 moves
                // from 2 to 1, its footer is at 3 + (3 - 2) = 4 and moves to 5; GH1 and GF1 then
                // already sit at 2 and 4.
                tmpPosition = ipos + (ipos - tmpPosition);
                s = _Sections_pm[tmpPosition];
                ReOrderList_pm(s, tmpPosition, footIndex);
            }

            // reorder groupheader index
            using (DesignerTransaction tr_pm = _RD_pm.Host.CreateTransaction("ReOrder-Group"))
            {
                // Cleared so OnComponentChanged doesn't queue these Index changes as a host
                // reorder.
                _IsVsInternal_pm = false;
                foreach (vsGroupIndex item in vsGroupList)
                {
                    TypeDescriptor.GetProperties(item.GH)["Index"].
                        SetValue(item.GH, item.GHIndex);
                }
                ForceReportUpdate();
                _IsVsInternal_pm = true;
                tr_pm.Commit();
            }

            // Renumbers and restacks only the moved block, from its first header to its last
            // footer.
            for (int i = sIndex; i <= eIndex; i++)
            {
                DesignerSection item = _DesignSections_pm[i];
                item.Index = i;
                top_pm = item.OnChangedTop(top_pm);
            }

            // The cache now holds the old order, so it is marked for a rebuild.
            _IsResetGroupList_pm = true;

            this.Invalidate();
            this.ResumeLayout(true);

            OnLayoutChanged(LayoutChangedType.GroupReOrder);
        }

        /// <summary>
        /// Moves one entry from targIndex_pm to destIndex_pm in both the designer list and the
        /// section list, keeping them aligned.
        /// </summary>
        private void ReOrderList_pm(Section s, Int32 targIndex_pm, Int32 destIndex_pm)
        {
            DesignerSection ds = (DesignerSection)_DesignSections_pm[targIndex_pm];
            _DesignSections_pm.RemoveAt(targIndex_pm);
            _DesignSections_pm.Insert(destIndex_pm, ds);

            _Sections_pm.RemoveAt(targIndex_pm);
            _Sections_pm.Insert(destIndex_pm, s);
        }

        /// <summary>
        /// Decides whether a drag is accepted and remembers what it carries for the drop: a toolbox
        /// item whose type name starts with "DataReports", or, in the end-user designer, a string
        /// of the form "DataField.&lt;name&gt;".
        /// </summary>
        private void SectionDragOver_pm(System.Object sender_pm, DragEventArgs e)
        {
            System.Drawing.Design.IToolboxService ts_pm = _RD_pm.ToolService;
            IDesignerHost host_pm = _RD_pm.Host;
            dragToolItem_pm = null;
            dragDataField_pm = null;
            // Deserialization failures are caught and treated as no item, so such drags fall
            // through to the data-field check.
            if (ts_pm != null && host_pm != null)
            {
                try
                {
                    dragToolItem_pm = ts_pm.DeserializeToolboxItem(e.Data, _RD_pm.Host);
                    if (dragToolItem_pm != null && dragToolItem_pm.TypeName != null 
                        && dragToolItem_pm.TypeName.StartsWith("DataReports"))
                    {
                        e.Effect = DragDropEffects.All;
                        return;
                    }
                }
                catch { }
            }

            // The data-field format is checked only in the end-user designer.
            if (_RD_pm.IsEndUserDesigner && e.Data != null)
            {
                try
                {
                    string dataFormat = (string)e.Data.GetData(System.Type.GetType("System.String"));
                    if (!Helper.IsNullString(dataFormat) && dataFormat.StartsWith("DataField."))
                    {
                        //Ds##.fldname
                        string[] fields = dataFormat.Split('.');
                        // Exactly one dot is required: "DataField.Amount" gives the field
                        // "Amount", while "DataField.a.b" splits into three parts and is rejected.
                        if (fields.Length == 2)
                        {
                            dragDataField_pm = fields[1];
                            e.Effect = DragDropEffects.All;
                            return;
                        }
                    }
                }
                catch { }
            }

            // Nothing usable: both are cleared and the drop is refused.
            dragToolItem_pm = null;
            dragDataField_pm = null;
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Turns an accepted drop into a new control at the drop point in the section under it,
        /// then clears the remembered drag.
        /// </summary>
        private void SectionDragDrop_pm(System.Object sender_pm, DragEventArgs e)
        {
            // Drop coordinates arrive in screen coordinates and are converted to the panel's.
            Point ptClient_pm = ((System.Windows.Forms.Panel)sender_pm).PointToClient(new Point(e.X, e.Y));
            // A drop that lands on no section creates nothing.
            DesignerSection dSect_pm = IsMouseOnsection_pm(ptClient_pm);
            if (dSect_pm != null)
            {
                if (dragToolItem_pm != null || dragDataField_pm != null)
                {
                    if (dragToolItem_pm != null)
                    {
                        UpdateToolService_pm();
                        AddControlUI.DataField = String.Empty;
                    }
                    else
                    {
                        // A data field becomes a Text control bound to that field.
                        AddControlUI.ControlType = ControlType.Text;
                        AddControlUI.DataField = dragDataField_pm;
                    }

                    AddControlUI.StartPoint = new PointF(
                        (float)(Math.Ceiling((ptClient_pm.X - dSect_pm.TranslatePoint.X) / 6d) * 6),
                        (float)(Math.Ceiling((ptClient_pm.Y - dSect_pm.TranslatePoint.Y) / 6d) * 6));
                    // The new control gets a default size of 72 by 24 pixels from the snapped drop
                    // point.
                    AddControlUI.EndPoint = new PointF(AddControlUI.StartPoint.X + 72,
                        AddControlUI.StartPoint.Y + 24);
                    AddControlUI.StartSection = dSect_pm;
                    AddControlUI.EndSection = dSect_pm;
                    DoAddControl_pm();
                }
                
            }
            dragToolItem_pm = null;
            dragDataField_pm = null;
        }

        /// <summary>
        /// Returns the first designer reporting the point inside it, or null.
        /// </summary>
        private DesignerSection IsMouseOnsection_pm(Point pt_pm)
        {
            foreach (DesignerSection item in _DesignSections_pm)
            {
                if (item.IsMouseOnSection(pt_pm))
                    return item;
            }
            return null;
        }

        private void DesignerResize_pm(System.Object sender_pm, System.EventArgs e)
        {
            this.AfterResize();
        }

        /// <summary>
        /// After the first load, keeps the layout in step with the panel width: the sizer bar spans
        /// from the side band to the right edge, designers are restacked and rescrolled, and each
        /// band takes the full width.
        /// </summary>
        internal void AfterResize()
        {
            if (_IsInitialize_pm)
            {
                this.SuspendLayout();
                // Width minus the 22-pixel side band.
                _HsizerRect_pm.Width = this.Width - 22;

                _VisibleWidth_pm = this.Width;
                DoVScroll_pm();
                DoHScroll_pm();

                foreach (Object item in _DesignSections_pm)
                {
                    ((DesignerSection)item).BandWidth = this.Width;
                }
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Edits the report's page settings; on OK they are written through the property descriptor
        /// and the designers are resized for the new width.
        /// </summary>
        internal void PageSetup(System.Object sender_pm, System.EventArgs e)
        {
            IPageSetupDialog _frmPageSetup = PageSetupForm;
            _frmPageSetup.PageSetting = this.Report.PageSetting;
            if (_frmPageSetup.ShowDialogEx() == DialogResult.OK)
            {
                TypeDescriptor.GetProperties(Report)["PageSetting"].
                    SetValue(Report,_frmPageSetup.PageSetting);

                OnChangedReportWidth_pm();
            }
        }

        /// <summary>
        /// Sends the layout change to LayoutChanged subscribers, with the report as sender.
        /// </summary>
        internal void OnLayoutChanged(LayoutChangedType e)
        {
            if (LayoutChanged != null)
                LayoutChanged(Report, new LayoutChangedArgs(e));
        }

        /// <summary>
        /// Runs InitializeRTF_pm without the editor for each rich-text control of the section;
        /// DoLoadLayout_pm calls it for every section it loads.
        /// </summary>
        private void SetRTF_pm(Section s_pm)
        {
            foreach (obtaDexControl item in s_pm.Controls)
            {
                if (item.Type == ControlType.RichText)
                {
                    InitializeRTF_pm((obtaDexRichText)item, false);
                }
            }
        }

        /// <summary>
        /// With showEditor_pm, opens the editor on the control's RTF, writes the result through the
        /// property descriptor on OK, and redraws the current section.
        /// </summary>
        private void InitializeRTF_pm(obtaDexRichText Rtf_pm, Boolean showEditor_pm)
        {
            if (showEditor_pm)
            {
                IRTFEditorDialog _RTFEditor = RTFEditorForm;
                _RTFEditor.RtfText = Rtf_pm.RTF;

                if (_RTFEditor.ShowDialogEx() == DialogResult.OK)
                    TypeDescriptor.GetProperties(Rtf_pm)["RTF"].
                        SetValue(Rtf_pm, _RTFEditor.RtfText);
            }

            if (showEditor_pm && SelectionUI.DesignSection != null)
            {
                SelectionUI.DesignSection.DoBody();
                SelectionUI.Invalidate(false);
            }
        }

        // VS Transaction

        private void vsAddDesignerSection_pm()
        {
            //PageHeader, Detail, PageFooter
            int sIndex = 0;
            // Applies a header-footer pair the host added (for example, by a host operation
            // replaying a change), using the same placement rules as AddSection. sIndex is the
            // header's slot and eIndex the footer's slot after the header is in.
            int eIndex = 0;
            int top;
            int count = _Sections_pm.Count;

            Section addSectStart = _SectionsAdded_pm[0];
            Section addSectEnd = _SectionsAdded_pm[1];

            if (addSectStart == null || addSectEnd == null)
                return;

            // The pair can arrive in either order; the footer is moved to addSectEnd so the header
            // drives the placement.
            if (addSectStart.Type == SectionType.ReportFooter
                || addSectStart.Type == SectionType.PageFooter
                || addSectStart.Type == SectionType.GroupFooter)
            {
                addSectStart = addSectEnd;
                addSectEnd = _SectionsAdded_pm[0];
            }

            //PageHeader, GroupHeader, GroupFooter, Detail, PageFooter
            if (addSectStart.Type == SectionType.PageHeader)
            {
                // A page header is ignored when one is already present.
                if (_Sections_pm.GetItem(SectionType.PageHeader) != null)
                    return;

                // The page footer goes last, after a report footer.
                sIndex = _Sections_pm.GetItem(SectionType.ReportHeader) != null ? 1 : 0;
                eIndex = count + 1;
            }
            //ReportHeader, PageHeader
            else if (addSectStart.Type == SectionType.ReportHeader)
            {
                if (_Sections_pm.GetItem(SectionType.ReportHeader) != null)
                    return;

                // The report footer goes before a page footer.
                sIndex = 0;
                eIndex = _Sections_pm.GetItem(SectionType.PageFooter) != null ? count : count + 1;
            }
            //PageHeader, Detail, GroupHeader, GroupFooter, PageFooter
            else if (addSectStart.Type == SectionType.GroupHeader)
            {
                GroupHeader gh_pm = (GroupHeader)addSectStart;

                // When the header's stored Index still points at a group header, it goes back to
                // that slot and its footer to the mirror. Example: PageHeader, GH1, Detail, GF1,
                // PageFooter (count 5) with Index 1 gives eIndex = (2 - 1 + 1) * 2 + 1 = 5.
                if (gh_pm.Index < _Sections_pm.Count
                    && _Sections_pm[gh_pm.Index].Type == SectionType.GroupHeader)
                {
                    sIndex = gh_pm.Index;
                    eIndex = (((count - 1) / 2) - sIndex + 1) * 2 + sIndex;
                }
                else
                {
                    // Otherwise it becomes the innermost group, as in AddSection, and its Index is
                    // updated to match.
                    sIndex = (count - 1) / 2;
                    gh_pm.Index = sIndex; // re-arrange index
                    eIndex = sIndex + 2;
                }
            }
            this.SuspendLayout();
            // Sections go in before designers, as AddDesignerSection_pm expects.
            _Sections_pm.Insert(sIndex, addSectStart);
            _Sections_pm.Insert(eIndex, addSectEnd);
            // Read after the section insert but before the designer insert, so this is the top of
            // the designer still in the header's slot, where restacking starts.
            top = _DesignSections_pm[sIndex].Top;
            count = _Sections_pm.Count;
            AddDesignerSection_pm(addSectStart, 0, ScrollPosition.X, sIndex);
            AddDesignerSection_pm(addSectEnd, 0, ScrollPosition.X, eIndex);

            // Renumbers and restacks every designer from the header's slot to the end.
            for (int i = sIndex; i < count; i++)
            {
                DesignerSection ds = (DesignerSection)_DesignSections_pm[i];
                ds.Index = i;
                top = ds.OnChangedTop(top);
            }

            if (addSectStart.Type == SectionType.GroupHeader)
                setGroupList_pm();
            SetScrollMinHeight_pm();
            this.Invalidate();
            this.ResumeLayout(true);
        }

        private void vsRemoveDesignerSection_pm()
        {
            //PageHeader, (GroupHeader, GroupFooter), Detail, PageFooter
            int sIndex = 0;
            // Removes from the panel a pair the host has already destroyed; only the section list
            // and designers are changed here.
            int eIndex = 0;
            int top_pm;
            int count = _Sections_pm.Count;

            Section removeSectStart = _SectionsRemoved_pm[0];
            Section removeSectEnd = _SectionsRemoved_pm[1];

            if (removeSectStart == null || removeSectEnd == null)
                return;

            // Pairs can arrive in either order; the header is moved to removeSectStart.
            if (removeSectStart.Type == SectionType.ReportFooter
                || removeSectStart.Type == SectionType.PageFooter
                || removeSectStart.Type == SectionType.GroupFooter)
            {
                removeSectStart = removeSectEnd;
                removeSectEnd = _SectionsRemoved_pm[0];
            }

            // Same mirror rule as RemoveSection: the footer sits at count - 2 - sIndex once the
            // header is removed.
            if (removeSectStart.Type == SectionType.GroupHeader)
            {
                sIndex = _Sections_pm.IndexOf(removeSectStart);
                eIndex = count - sIndex - 2; // GroupFooter
                _IsResetGroupList_pm = true;
            }
            else if (removeSectStart.Type == SectionType.ReportHeader)
            {
                // The report footer is before a page footer, which is last.
                sIndex = 0;
                eIndex = _Sections_pm.GetItem(SectionType.PageFooter) != null ? count - 3 : count - 2;
            }
            else if (removeSectStart.Type == SectionType.PageHeader)
            {
                // The page footer is last; the header is after a report header.
                sIndex = _Sections_pm.GetItem(SectionType.ReportHeader) != null ? 1 : 0;
                eIndex = count - 2;
            }
            else
            {
                return;
            }

            // Same removal order as RemoveSection: the header first, then the footer at its
            // shifted index, in both lists.
            this.SuspendLayout();
            top_pm = _DesignSections_pm[sIndex].Top;
            count = count - 3;
            _DesignSections_pm.RemoveAt(sIndex);
            _Sections_pm.RemoveAt(sIndex);
            _DesignSections_pm.RemoveAt(eIndex);
            _Sections_pm.RemoveAt(eIndex);

            SetScrollMinHeight_pm();
            SetScrollY();
            Int32 index = 0;
            top_pm = ScrollPosition.Y;
            foreach (DesignerSection item in _DesignSections_pm)
            {
                item.Index = index;
                top_pm = item.OnChangedTop(top_pm);
                index++;
            }
            this.Invalidate();
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Puts controls the host added back into the layout. Cross-section controls join the
        /// report's list; others are inserted into their parent section at their stored Index, or
        /// appended when that is past the end.
        /// </summary>
        private void vsAddControl_pm()
        {
            Section curSection = null;
            foreach (obtaDexControl c_pm in _ControlsAdded_pm)
            {
                if (c_pm is CrossSectionControl)
                {
                    // Cross-section controls have no parent section: they belong to the report.
                    Report.CrossSectionControls.Add(c_pm);
                    this.Invalidate();
                }
                else if (c_pm != null)
                {
                    curSection = (Section)c_pm.Parent;
                    // A control already in its section is not added a second time.
                    if (curSection.Controls.IndexOf(c_pm) == -1)
                    {
                        if (c_pm.Index < curSection.Controls.Count)
                            curSection.Controls.Insert(c_pm.Index, c_pm);
                        else
                            curSection.Controls.Add(c_pm);
                    }
                }
            }
            // The section redrawn is that of the last ordinary control in the queue.
            if (curSection != null)
            {
                DesignerSection ds = _DesignSections_pm[_Sections_pm.IndexOf(curSection)];
                ds.DoBody();
                this.Invalidate(ds.BoundSection);
                this.Update();
            }
        }

        /// <summary>
        /// Replays a host-made group reorder: each queued header moves to its new Index and its
        /// footer to the mirrored position, then the group block is restacked.
        /// </summary>
        private void vsReOrderGroup_pm()
        {
            if (_IsResetGroupList_pm)
                setGroupList_pm();
            // The detail's position, the centre of the mirror.
            int ipos = (_Sections_pm.Count - 1) / 2;
            int sIndex = _Sections_pm.IndexOf(_GroupList_pm[0]);
            int eIndex = sIndex + (2 * _GroupList_pm.Length);
            int tmpPosition;
            int top_pm;

            this.SuspendLayout();
            top_pm = _DesignSections_pm[sIndex].Top;

            for (int i = 0; i < _vsGroupList_pm.Count; i++)
            {
                vsGroupIndex item = (vsGroupIndex)_vsGroupList_pm[i];
                tmpPosition = _Sections_pm.IndexOf(item.GH);
                ReOrderList_pm(item.GH, tmpPosition, item.GH.Index);

                tmpPosition = _Sections_pm.IndexOf(item.GF);
                // Footer slot mirrors the header's new Index. Example: ipos 3 and Index 1 give 3 +
                // 2 = 5.
                int fIndex = ipos + (ipos - item.GH.Index);
                ReOrderList_pm(item.GF, tmpPosition, fIndex);
            }

            for (int i = sIndex; i <= eIndex; i++)
            {
                DesignerSection item = _DesignSections_pm[i];
                item.Index = i;
                top_pm = item.OnChangedTop(top_pm);
            }

            _IsResetGroupList_pm = true;

            this.Invalidate();
            this.ResumeLayout(true);
        }

        /// <summary>
        /// A new transaction starts with empty queues, so only changes made during it are replayed
        /// at close.
        /// </summary>
        internal void OnDesignerTransactionOpened(Object sender_pm, EventArgs e)
        {
            _isDesignerTransactionOpened_pm = true;

            _SectionsAdded_pm.Clear();
            _SectionsRemoved_pm.Clear();
            _ControlsAdded_pm.Clear();
            _vsGroupList_pm.Clear();
            _vsDesignerSection_pm = null;
            _IsControlReIndexed_pm = false;
        }

        /// <summary>
        /// Replays one kind of queued change, taking the first non-empty queue in this order: added
        /// sections, removed sections, added controls, group reorder, else the single section to
        /// redraw. Nothing is replayed for rolled-back transactions or while the panel's own edits
        /// have cleared _IsVsInternal_pm.
        /// </summary>
        internal void OnDesignerTransactionClosed(Object sender_pm, DesignerTransactionCloseEventArgs e)
        {
            _isDesignerTransactionOpened_pm = false;

            if (_IsVsInternal_pm && e.TransactionCommitted)
            {
                if (_SectionsAdded_pm.Count > 0)
                    vsAddDesignerSection_pm();
                else if (_SectionsRemoved_pm.Count > 0)
                    vsRemoveDesignerSection_pm();
                else if (_ControlsAdded_pm.Count > 0)
                    vsAddControl_pm();
                else if (_vsGroupList_pm.Count > 0)
                    vsReOrderGroup_pm();
                else
                    UpdateDesignerSection_pm();
            }   
        }

        /// <summary>
        /// Redraws the section picked during the transaction, re-sorting its controls first when a
        /// control's Index changed. If it is the current section, the selection UI is reset as its
        /// controls may have moved.
        /// </summary>
        private void UpdateDesignerSection_pm()
        {
            if (_vsDesignerSection_pm != null)
            {
                if (_IsControlReIndexed_pm)
                {
                    _vsDesignerSection_pm.Section.Controls.SortByIndex();
                }

                _vsDesignerSection_pm.DoBody();
                if (_vsDesignerSection_pm == SelectionUI.DesignSection)
                {
                    SelectionUI.ResetAll();
                }
                this.Invalidate(_vsDesignerSection_pm.Bound);
                this.Update();
            }
        }

        /// <summary>
        /// Queues sections and controls the host adds, for OnDesignerTransactionClosed to apply.
        /// </summary>
        internal void OnComponentAdded(System.Object source_pm, ComponentEventArgs e)
        {
            if (this.IsActive && _IsVsInternal_pm)
            {
                if (e.Component is Section)
                {
                    _SectionsAdded_pm.Add((Section)e.Component);
                }
                else if (e.Component is obtaDexControl)
                {
                    _ControlsAdded_pm.Add((obtaDexControl)e.Component);
                }
            }
        }

        /// <summary>
        /// Section removals are queued for the close, but controls are taken out at once.
        /// </summary>
        internal void OnComponentRemoved(Object source_pm, ComponentEventArgs e)
        {
            // Removed cross-section controls leave the report's list and the hit-test cache;
            // ordinary controls leave their parent section, and that section is remembered for the
            // redraw at close.
            if (this.IsActive && _IsVsInternal_pm && e.Component != null)
            {
                if (e.Component is Section)
                {
                    _SectionsRemoved_pm.Add((Section)e.Component);
                }
                else if (e.Component is CrossSectionControl)
                {
                    obtaDexControl cControl = (obtaDexControl)e.Component;
                    if (_hitTestPaths_pm.ContainsKey(cControl))
                    {
                        _hitTestPaths_pm.Remove(cControl);
                    }
                    Report.CrossSectionControls.Remove(cControl);
                    this.Invalidate();
                }
                else if (e.Component is obtaDexControl)
                {
                    obtaDexControl c_pm = (obtaDexControl)e.Component;
                    if (c_pm.Parent != null)
                    {
                        Section s_pm = (Section)c_pm.Parent;
                        s_pm.Controls.Remove(c_pm);

                        if (_vsDesignerSection_pm == null)
                            _vsDesignerSection_pm = _DesignSections_pm[s_pm];
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to property changes by member name. Section Index, Height, Name and BackColor;
        /// any control or chart change; margins and page properties, which change the width; and
        /// ReportUnits, ShowMargin and ShowGrid, which redraw every section.
        /// </summary>
        internal void OnComponentChanged(System.Object sender_pm, ComponentChangedEventArgs e)
        {
            if (e.Member != null)
            {
                String propName_pm = e.Member.Name;
                if (e.Component is Section)
                {
                    // A group header's Index changed from outside the panel: its footer is found
                    // by mirroring the old Index, and the pair is queued for vsReOrderGroup_pm.
                    if (propName_pm == "Index")
                    {
                        if (_IsVsInternal_pm && e.Component is Section)
                        {
                            int ipos_pm = (_Sections_pm.Count - 1) / 2;
                            // Example: with seven sections, ipos is 3, so an old Index of 2 gives
                            // the footer at 3 + (3 - 2) = 4.
                            int tindex_pm = ipos_pm + (ipos_pm - (int)e.OldValue);
                            GroupFooter gf_pm = (GroupFooter)_Sections_pm[tindex_pm];
                            _vsGroupList_pm.Add(new vsGroupIndex((GroupHeader)e.Component, gf_pm));
                        }
                    }
                    else if (propName_pm == "Height")
                    {
                        OnChangedSectionHeight_pm((Section)e.Component);
                    }
                    else if (propName_pm == "Name")
                    {
                        DesignerSection ds_pm = _DesignSections_pm[(Section)e.Component];
                        this.Invalidate(ds_pm.Bound);
                        this.Update();
                    }
                    else if (propName_pm == "BackColor")
                    {
                        DesignerSection ds_pm = _DesignSections_pm[(Section)e.Component];
                        if (ds_pm != null)
                        {
                            ds_pm.DoBody();
                            this.Invalidate(ds_pm.Bound);
                            this.Update();
                        }
                    }
                }
                else if (e.Component is obtaDexControl)
                {
                    // Any control change marks its section for redraw; a changed Index also asks
                    // for the controls to be re-sorted.
                    if (propName_pm == "Index")
                        _IsControlReIndexed_pm = true;

                    // A control without a parent section falls back to the currently selected
                    // section.
                    if (_vsDesignerSection_pm == null)
                    {
                        Section parent_pm = (e.Component as obtaDexControl).Parent as Section;
                        if (parent_pm != null)
                            _vsDesignerSection_pm = _DesignSections_pm[parent_pm];
                        else
                            _vsDesignerSection_pm = SelectionUI.DesignSection;
                    }

                    // Outside a transaction the redraw happens now; inside one it waits for the
                    // close.
                    if (!_isDesignerTransactionOpened_pm)
                        UpdateDesignerSection_pm();
                }
                else if (e.Component is ChartEx)
                {
                    // Chart changes are traced through the chart control to its section.
                    if (_vsDesignerSection_pm == null)
                    {
                        obtaDexChart c_pm = ((ChartEx)e.Component).Parent;
                        
                        if (c_pm != null && c_pm.Parent != null)
                            _vsDesignerSection_pm = _DesignSections_pm[(Section)c_pm.Parent];
                    }

                    if (!_isDesignerTransactionOpened_pm)
                        UpdateDesignerSection_pm();
                }
                else if ((e.Component is Margins &&
                    (propName_pm == "Left" || propName_pm == "Right")) ||
                    propName_pm == "Orientation" || propName_pm == "PaperHeight" ||
                    propName_pm == "PaperWidth" || propName_pm == "PaperKind" || propName_pm == "PageSetting")
                    OnChangedReportWidth_pm();
                else if (propName_pm == "ReportUnits" || propName_pm == "ShowMargin")
                    ReDrawAll_pm(true);
                else if (propName_pm == "ShowGrid")
                {
                    // Grid visibility changes only the bodies, so section rulers aren't redrawn.
                    ReDrawAll_pm(false);
                }
            }
        }

        internal void OnDesignerActivate(System.Object sender_pm, System.EventArgs e)
        {
            this.IsActive = true;
        }

        internal void OnDesignerDeactivate(System.Object sender_pm, System.EventArgs e)
        {
            this.IsActive = false;
        }

        /// <summary>
        /// Redraws every section body, and with drawRuler also each section's side ruler, then
        /// paints at once.
        /// </summary>
        private void ReDrawAll_pm(Boolean drawRuler)
        {
            foreach (DesignerSection item in _DesignSections_pm)
            {
                item.DoBody();
                if (drawRuler)
                    item.DoSide();
            }
            this.Invalidate();
            this.Update();
        }

        /// <summary>
        /// Scroll area = layout size plus 70 pixels each way. Example: the LoadNew layout gives 576
        /// + 70 = 646 by 324 + 70 = 394.
        /// </summary>
        private void SetScrollMinSize_pm()
        {
            Int32 height_pm = GetHeightSections_pm() + 70;
            Int32 width_pm = ((int)Report.ReportWidth + 70);

            this.ScrollMinSize = new Size(width_pm, height_pm);
        }

        private void SetScrollMinWidth_pm()
        {
            Int32 width_pm = ((int)Report.ReportWidth + 70);
            this.ScrollMinSize = new Size(width_pm, this.ScrollMinSize.Height);
        }

        private void SetScrollMinHeight_pm()
        {
            Int32 height_pm = GetHeightSections_pm() + 70;
            this.ScrollMinSize = new Size(this.ScrollMinSize.Width, height_pm);
        }

        /// <summary>
        /// Windows key-down and key-up message ids.
        /// </summary>
        const int WM_KEYDOWN = 0x100;
        const int WM_KEYUP = 0x101;

        /// <summary>
        /// Handles keys at the message level before base processing: arrows move or resize the
        /// selection, Tab steps through controls and sections, and the end-user designer adds copy,
        /// cut, paste and delete. Every message is still passed on to the base class.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            #region KEY_MESSAGE
            if (m.Msg == WM_KEYDOWN)
            {
                Boolean invalid_pm = false;
                Keys key_pm = (Keys)(int)m.WParam;

                Boolean size = false, ctrl = false, ctrlL = false, ctrlR = false, shift = false;
                // Only exact modifier states count. Shift resizes by 1, Ctrl moves by 6, and
                // Ctrl+Shift resizes by 6. shift is set for all three, so !shift means no
                // recognised modifier, and any other state, Alt for one, moves by 1.
                if (Control.ModifierKeys == Keys.Shift)
                {
                    shift = true; size = true; ctrl = false; ctrlL = false; ctrlR = false;
                }
                else if (Control.ModifierKeys == Keys.Control)
                {
                    shift = true; size = false; ctrl = true; ctrlL = false; ctrlR = false;
                }
                else if (Control.ModifierKeys == (Keys.Control | Keys.Shift))
                {
                    shift = true; size = false; ctrl = false; ctrlL = ctrlR = true;
                }

                // 6-pixel steps match the 6-pixel snap grid and pass true as the third argument;
                // 1-pixel steps pass false.
                if (key_pm == Keys.Up)
                {
                    if (!shift)
                        SelectionUI.ChangeLocation(0, -1, false, out invalid_pm);
                    else if (ctrl)
                        SelectionUI.ChangeLocation(0, -6, true, out invalid_pm);
                    else if (size)
                        SelectionUI.ResizeSelControl(0, -1, false, out invalid_pm);
                    else if (ctrlL || ctrlR)
                        SelectionUI.ResizeSelControl(0, -6, true, out invalid_pm);
                }
                else if (key_pm == Keys.Down)
                {
                    if (!shift)
                        SelectionUI.ChangeLocation(0, 1, false, out invalid_pm);
                    else if (ctrl)
                        SelectionUI.ChangeLocation(0, 6, true, out invalid_pm);
                    else if (size)
                        SelectionUI.ResizeSelControl(0, 1, false, out invalid_pm);
                    else if (ctrlL || ctrlR)
                        SelectionUI.ResizeSelControl(0, 6, true, out invalid_pm);
                }
                else if (key_pm == Keys.Left)
                {
                    if (!shift)
                        SelectionUI.ChangeLocation(-1, 0, false, out invalid_pm);
                    else if (ctrl)
                        SelectionUI.ChangeLocation(-6, 0, true, out invalid_pm);
                    else if (size)
                        SelectionUI.ResizeSelControl(-1, 0, false, out invalid_pm);
                    else if (ctrlL || ctrlR)
                        SelectionUI.ResizeSelControl(-6, 0, true, out invalid_pm);
                }
                else if (key_pm == Keys.Right)
                {
                    if (!shift)
                        SelectionUI.ChangeLocation(1, 0, false, out invalid_pm);
                    else if (ctrl)
                        SelectionUI.ChangeLocation(6, 0, true, out invalid_pm);
                    else if (size)
                        SelectionUI.ResizeSelControl(1, 0, false, out invalid_pm);
                    else if (ctrlL || ctrlR)
                        SelectionUI.ResizeSelControl(6, 0, true, out invalid_pm);
                }
                else if (key_pm == Keys.Tab)
                {
                    // Tab selects the next control and Shift+Tab the previous; Tab with Ctrl does
                    // nothing.
                    if (!shift)
                        SelectNextControl_pm(true);
                    else if (size)
                        SelectNextControl_pm(false);
                }
                else if (_RD_pm.IsEndUserDesigner)
                {
                    // Ctrl+C, Ctrl+X and Ctrl+V copy, cut and paste; Delete with no modifier
                    // deletes the selection.
                    if (ctrl)
                    {
                        if (key_pm == Keys.C)
                            SelectionUI.CopySelection();
                        else if (key_pm == Keys.X)
                            SelectionUI.CutSelection();
                        else if (key_pm == Keys.V)
                            SelectionUI.PasteSelection();
                    }
                    else if (!shift)
                    {
                        if (key_pm == Keys.Delete)
                            SelectionUI.DeleteSelection();
                    }
                }

                // The selection calls report whether a repaint is needed; then the whole panel is
                // repainted at once.
                if (invalid_pm)
                    InvalidateDesigner(new Rectangle());
            }
            #endregion
            base.WndProc(ref m);
        }

        /// <summary>
        /// Steps the selection through a section's controls in collection order. Past either end,
        /// or in a section without controls, it moves to the next or previous section with no
        /// control selected; with no section selected, the first section is chosen.
        /// </summary>
        private void SelectNextControl_pm(Boolean next_pm)
        {
            if (_Sections_pm.Count == 0)
                return;

            if (SelectionUI.SectionSelected == null)
            {
                SetDesignSection(_DesignSections_pm[0]);
                SelectionUI.ControlSelected = null;
                return;
            }
            int sindex_pm;
            Section s_pm = SelectionUI.SectionSelected;
            if (s_pm.Controls.Count == 0)
            {
                SelectNextSection_pm(next_pm);
                SelectionUI.ControlSelected = null;
                return;
            }
            else
            {
                // Starting in a section with nothing selected, Tab begins at its first control and
                // Shift+Tab at its last.
                if (SelectionUI.ControlSelected == null)
                    sindex_pm = next_pm ? 0 : s_pm.Controls.Count - 1;
                else
                    sindex_pm = s_pm.Controls.IndexOf(SelectionUI.ControlSelected) + (next_pm ? 1 : -1);
            }

            // Example: three controls with the last (index 2) selected; Tab gives 3, past the end,
            // so the next section is selected.
            if (sindex_pm >= s_pm.Controls.Count || sindex_pm < 0)
            {
                SelectNextSection_pm(next_pm);
                SelectionUI.ControlSelected = null;
                return;
            }

            SelectionUI.ControlSelected = s_pm.Controls[sindex_pm];
            SelectionUI.ComponentMouseDown(null);
        }

        /// <summary>
        /// Selects the section next to the current one, wrapping: past the last it goes to the
        /// first, before the first to the last. Returns the designer chosen.
        /// </summary>
        private DesignerSection SelectNextSection_pm(Boolean next_pm)
        {
            if (_Sections_pm.Count == 0)
                return null;

            int sindex_pm = _Sections_pm.IndexOf(SelectionUI.SectionSelected) + ( next_pm ? 1 : -1);
            DesignerSection ds_pm;
            if (sindex_pm >= _Sections_pm.Count)
                sindex_pm = 0;
            else if (sindex_pm < 0)
                sindex_pm = _Sections_pm.Count - 1;

            ds_pm = _DesignSections_pm[sindex_pm];
            SetDesignSection(ds_pm);

            return ds_pm;
        }

        /// <summary>
        /// Page-setup dialog, created on first use and reused; the setter lets another
        /// IPageSetupDialog implementation be used.
        /// </summary>
        internal IPageSetupDialog PageSetupForm
        {
            get
            {
                if (_frmPageSetup_pm == null)
                    _frmPageSetup_pm = new frmPageSetup();

                return _frmPageSetup_pm; 
            }
            set { _frmPageSetup_pm = value; }
        }

        internal IFormatBorderDialog FormatBorderForm
        {
            get
            {
                if (_frmFormatBorder_pm == null)
                    _frmFormatBorder_pm = new frmFormatBorder();

                return _frmFormatBorder_pm;
            }
            set { _frmFormatBorder_pm = value; }
        }

        internal IGroupOrderDialog GroupOrderForm
        {
            get
            {
                if (_frmGroupOrder_pm == null)
                    _frmGroupOrder_pm= new frmGroupOrder();

                return _frmGroupOrder_pm;
            }
            set { _frmGroupOrder_pm = value; }
        }

        /// <summary>
        /// Rich-text editor, created on first use with the image list held at that moment, and
        /// reused after.
        /// </summary>
        internal IRTFEditorDialog RTFEditorForm
        {
            get
            {
                if (_frmRTFEditor_pm == null)
                {
                    frmRTFEditor r = new frmRTFEditor();
                    r.SetImage(ref _ImageList_pm);
                    _frmRTFEditor_pm = r;
                }
                return _frmRTFEditor_pm;
            }
            set { _frmRTFEditor_pm = value; }
        }

        IGroupOrderDialog _frmGroupOrder_pm;
        IFormatBorderDialog _frmFormatBorder_pm;
        IRTFEditorDialog _frmRTFEditor_pm;
        IPageSetupDialog _frmPageSetup_pm;

        /// <summary>
        /// Replaces menu captions and the missing-file message with resource texts, with the
        /// English caption as fallback. Tags stay unchanged, so ContextMenuClick_pm keeps matching
        /// on them.
        /// </summary>
        internal void SetLocalization(Languages localization)
        {
            if (localization == null)
                return;
            
            File_Not_Found = localization.GetResText("q15", "File Not Found");

            ContextMenu[] cmenus = {_sContextMenu_pm, _cContextMenu_pm};
            // Both menus are handled; only the Insert item's submenu is walked, for the three
            // header-footer captions.
            for (int i = 0; i < 2; i++)
                {
                bool insert_pm = false;
                ContextMenu.MenuItemCollection m_pm =
                    cmenus[i].MenuItems;
                foreach (MenuItem item in m_pm)
                {
                    if (item.Tag != null && item.Tag is String)
                    {
                        string s_pm = (string)item.Tag;
                        string gName_pm = null;
                        switch (s_pm)
                        {
                            case "Insert":
                                gName_pm = "q1";
                                insert_pm = true;
                                break;
                            case "Delete Section":
                                gName_pm = "q5";
                                break;
                            case "Format Border":
                                gName_pm = "q6";
                                break;
                            case "Reorder Group":
                                gName_pm = "q7";
                                break;
                            case "Cut":
                                gName_pm = "q8";
                                break;
                            case "Copy":
                                gName_pm = "q9";
                                break;
                            case "Paste":
                                gName_pm = "q10";
                                break;
                            case "Delete":
                                gName_pm = "q11";
                                break;
                            case "Send to Back":
                                gName_pm = "q12";
                                break;
                            case "Bring to Front":
                                gName_pm = "q13";
                                break;
                            case "Edit RTF":
                                gName_pm = "q14";
                                break;
                        }
                        // Items without a resource name, such as separators, keep their text.
                        if (!Helper.IsNullString(gName_pm)) item.Text = localization.GetResText(gName_pm, s_pm);

                        if (insert_pm)
                        {
                            foreach (MenuItem childItem in item.MenuItems)
                            {
                                if (childItem.Tag != null && childItem.Tag is String)
                                {
                                    s_pm = (string)childItem.Tag;
                                    gName_pm = null;
                                    switch (s_pm)
                                    {
                                        case "Insert Group Header-Footer":
                                            gName_pm = "q2";
                                            break;
                                        case "Insert Report Header-Footer":
                                            gName_pm = "q3";
                                            break;
                                        case "Insert Page Header-Footer":
                                            gName_pm = "q4";
                                            break;
                                    }
                                    if (!Helper.IsNullString(gName_pm)) childItem.Text = localization.GetResText(gName_pm, s_pm);
                                }
                            }
                        }
                        // Reset per item, so only the Insert item's children are localized.
                        insert_pm = false;
                    }
                }
            }
        }
    }
}
