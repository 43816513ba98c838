/*
 * Hosts an end-user report designer inside a WinForms control. The constructor builds the toolbar,
 * toolbox list, field list and property grid, then creates a DesignSurface whose root is an
 * obtaDexReport, with services for the toolbox, naming, images, serialization and undo. The public
 * methods mostly forward to the DesignerPanel that the root designer exposes. Loading always runs
 * in a fixed order: ClearDocument_pm empties the container, the panel builds the new layout, then
 * AfterLoad_pm resets the file name, data source, undo history and Grid button. Component changes
 * and selection changes flow back into the property grid and the Grid button through two service
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace DataReports.Design
{
    /// <summary>
    /// The end-user report designer: a DesignSurface for an obtaDexReport whose view is the
    /// DesignerPanel, with a toolbox, a list of the data source's fields to drag onto the report,
    /// a property grid on the selection, and a toolbar for the layout file, page setup, grid,
    /// sections, groups and undo/redo.
    /// </summary>
    public partial class UserDesigner : UserControl
    {
        /// <summary>
        /// Static, so the designer attribute is added to obtaDexReport only once per process,
        /// however many UserDesigner instances are created.
        /// </summary>
        private static bool _IsRegistered_pm;
        /// <summary>
        /// Parallel to _ToolTypes_pm: entry i of each array describes the same tool, so both arrays
        /// must keep the same length and order.
        /// </summary>
        private static readonly string[] _ToolNames_pm = { "Label", "TextBox", "Barcode", "CheckBox", "Picture",
            "Shape", "Line", "RichText", "SubReport", "Chart", "CrossSectionBox", "CrossSectionLine", "PageBreak" };
        private static readonly Type[] _ToolTypes_pm = { typeof(obtaDexLabel), typeof(obtaDexTextBox),
            typeof(obtaDexBarcode), typeof(obtaDexCheckBox), typeof(obtaDexPicture), typeof(obtaDexShape),
            typeof(obtaDexLine), typeof(obtaDexRichText), typeof(obtaDexSubReport), typeof(obtaDexChart),
            typeof(CrossSectionBox), typeof(CrossSectionLine), typeof(obtaDexPageBreak) };

        /// <summary>
        /// Created once in the constructor and set to null by Dispose; nearly every member reaches
        /// the panel, host and report through it or through _Host_pm.
        /// </summary>
        private DesignSurface _Surface_pm;
        private Host _Host_pm;
        private UndoEngine_pm _Undo_pm;
        private ToolboxService_pm _Toolbox_pm;
        private ImageList _Images_pm;
        private object _DataSource_pm;
        private string _FileName_pm;
        /// <summary>
        /// Set when a property-grid refresh has been queued, so a burst of component changes queues
        /// only one refresh. The grid's own PropertyValueChanged clears it so its own edits are not
        /// refreshed.
        /// </summary>
        private bool _IsGridStale_pm;

        private ToolStrip _Tools_pm;
        private ToolStripButton _GridButton_pm;
        private ListView _ToolList_pm;
        private ListBox _FieldList_pm;
        private Panel _ViewDesignPanel;
        private PropertyGrid _Grid_pm;
        private SplitContainer _Main_pm;
        private SplitContainer _Right_pm;

        public event LayoutChangedHandler LayoutChanged;

        public UserDesigner()
        {
            // The image list must exist before CreateSurface_pm, which registers it as a service.
            _Images_pm = CreateImageList();
            InitializeComponent_pm();
            // The toolbox service must exist before CreateSurface_pm adds it to the service
            // container. Layout must also be initialised first, because the surface view goes into
            // _ViewDesignPanel and the Grid button is read there.
            _Toolbox_pm = new ToolboxService_pm(this);
            CreateSurface_pm();
        }

        private void InitializeComponent_pm()
        {
            SuspendLayout();
            _Tools_pm = new ToolStrip();
            _Tools_pm.Items.Add(new ToolStripButton("New", null, delegate { NewReport(); }));
            _Tools_pm.Items.Add(new ToolStripButton("Open", null, OnOpen_pm));
            _Tools_pm.Items.Add(new ToolStripButton("Save", null, OnSave_pm));
            _Tools_pm.Items.Add(new ToolStripSeparator());
            _Tools_pm.Items.Add(new ToolStripButton("Page Setup", null, delegate { PageSetup(); }));
            // Toggling goes through the ShowGrid property, so the panel and the button's checked
            // state change together.
            _GridButton_pm = new ToolStripButton("Grid", null, delegate { ShowGrid = !ShowGrid; });
            _Tools_pm.Items.Add(_GridButton_pm);
            ToolStripDropDownButton insert = new ToolStripDropDownButton("Insert");
            insert.DropDownItems.Add("Report Header-Footer", null, delegate { AddSection(SectionType.ReportHeader); });
            insert.DropDownItems.Add("Page Header-Footer", null, delegate { AddSection(SectionType.PageHeader); });
            insert.DropDownItems.Add("Group Header-Footer", null, delegate { AddSection(SectionType.GroupHeader); });
            _Tools_pm.Items.Add(insert);
            _Tools_pm.Items.Add(new ToolStripButton("Delete Section", null, delegate { RemoveSection(); }));
            _Tools_pm.Items.Add(new ToolStripButton("Reorder Groups", null, delegate { ReOrderGroup(); }));
            _Tools_pm.Items.Add(new ToolStripSeparator());
            _Tools_pm.Items.Add(new ToolStripButton("Undo", null, delegate { Undo(); }));
            _Tools_pm.Items.Add(new ToolStripButton("Redo", null, delegate { Redo(); }));

            _ToolList_pm = new ListView();
            _ToolList_pm.Dock = DockStyle.Fill;
            _ToolList_pm.View = View.List;
            _ToolList_pm.MultiSelect = false;
            _ToolList_pm.HideSelection = false;
            // "Pointer" has no Tag, so OnToolDrag_pm never starts a drag for it.
            _ToolList_pm.Items.Add(new ListViewItem("Pointer"));
            for (int i = 0; i < _ToolNames_pm.Length; i++)
            {
                ToolboxItem ti = new ToolboxItem(_ToolTypes_pm[i]);
                ti.DisplayName = _ToolNames_pm[i];
                ListViewItem li = new ListViewItem(_ToolNames_pm[i]);
                li.Tag = ti;
                _ToolList_pm.Items.Add(li);
            }
            // Tools reach the canvas only by drag and drop; the dragged data comes from the
            // toolbox service's serialization of the item's ToolboxItem.
            _ToolList_pm.ItemDrag += new ItemDragEventHandler(OnToolDrag_pm);

            _FieldList_pm = new ListBox();
            _FieldList_pm.Dock = DockStyle.Fill;
            _FieldList_pm.MouseDown += new MouseEventHandler(OnFieldMouseDown_pm);

            _ViewDesignPanel = new Panel();
            _ViewDesignPanel.Dock = DockStyle.Fill;
            _Grid_pm = new PropertyGrid();
            _Grid_pm.Dock = DockStyle.Fill;
            // PropertyValueChanged comes after the ComponentChanged raised by the same edit. It
            // cancels the refresh that OnComponentChanged_pm has just queued, so the grid does not
            // reload while it is being edited.
            _Grid_pm.PropertyValueChanged += delegate { _IsGridStale_pm = false; };

            SplitContainer left = new SplitContainer();
            left.Dock = DockStyle.Fill;
            left.Orientation = Orientation.Horizontal;
            left.Panel1.Controls.Add(_ToolList_pm);
            left.Panel2.Controls.Add(_FieldList_pm);
            SplitContainer right = _Right_pm = new SplitContainer();
            right.Dock = DockStyle.Fill;
            // Panel2, the property grid, keeps its width when the control is resized, and the
            // canvas takes up the rest.
            right.FixedPanel = FixedPanel.Panel2;
            right.Panel1.Controls.Add(_ViewDesignPanel);
            right.Panel2.Controls.Add(_Grid_pm);
            SplitContainer main = _Main_pm = new SplitContainer();
            main.Dock = DockStyle.Fill;
            main.FixedPanel = FixedPanel.Panel1;
            main.Panel1.Controls.Add(left);
            main.Panel2.Controls.Add(right);

            // The toolbar is added last so that it docks at the top before the filled split
            // container takes the remaining space.
            Controls.Add(main);
            Controls.Add(_Tools_pm);
            ResumeLayout(true);
        }

        /// <summary>
        /// The split sizes are set once the control has its size: toolbox 150, property grid 280.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _Main_pm.SplitterDistance = 150;
            // With a narrow control the canvas keeps at least 50 pixels. For example, a right pane
            // 300 wide gives 300 − 280 = 20, which is raised to 50.
            _Right_pm.SplitterDistance = Math.Max(50, _Right_pm.Width - 280);
        }

        /// <summary>
        /// The surface finds ReportRootDesigner_zm through the attribute added here, and the
        /// toolbox, naming and image services through the container it is given.
        /// </summary>
        private void CreateSurface_pm()
        {
            if (!_IsRegistered_pm)
            {
                // The designer attribute makes BeginLoad create ReportRootDesigner_zm as the root
                // designer. DesignPanel depends on that when it casts the root's designer.
                TypeDescriptor.AddAttributes(typeof(obtaDexReport),
                    new DesignerAttribute(typeof(ReportRootDesigner_zm), typeof(IRootDesigner)));
                _IsRegistered_pm = true;
            }
            ServiceContainer sc = new ServiceContainer();
            sc.AddService(typeof(IToolboxService), _Toolbox_pm);
            sc.AddService(typeof(INameCreationService), new NameCreationService_pm());
            sc.AddService(typeof(ImageList), _Images_pm);
            // The control registers itself so that code inside the surface can look up this
            // UserDesigner as a service.
            sc.AddService(typeof(UserDesigner), this);
            _Surface_pm = new DesignSurface(sc);
            // BeginLoad with a type creates the root obtaDexReport and its root designer. After
            // this call the host service and the root component are available.
            _Surface_pm.BeginLoad(typeof(obtaDexReport));

            IDesignerHost host = (IDesignerHost)_Surface_pm.GetService(typeof(IDesignerHost));
            _Host_pm = new Host(host);
            // The undo engine uses this serialization service to capture component state. It is
            // therefore added to the host before UndoEngine_pm is constructed.
            host.AddService(typeof(ComponentSerializationService),
                new SerializationService_pm(new CodeDomComponentSerializationService(host)));
            _Undo_pm = new UndoEngine_pm(host);
            host.AddService(typeof(UndoEngine), _Undo_pm);
            ISelectionService ss = (ISelectionService)host.GetService(typeof(ISelectionService));
            if (ss != null)
                ss.SelectionChanged += new EventHandler(OnSelectionChanged_pm);
            ((IComponentChangeService)host.GetService(typeof(IComponentChangeService))).ComponentChanged +=
                new ComponentChangedEventHandler(OnComponentChanged_pm);

            Control view = (Control)_Surface_pm.View;
            view.Dock = DockStyle.Fill;
            _ViewDesignPanel.Controls.Add(view);
            // The panel's layout events are forwarded through OnLayoutChanged_pm to this control's
            // own LayoutChanged event.
            DesignPanel.LayoutChanged += new LayoutChangedHandler(OnLayoutChanged_pm);
            _GridButton_pm.Checked = ShowGrid;
            // Called once by hand so that the property grid shows whatever the new surface has
            // selected at start.
            OnSelectionChanged_pm(this, EventArgs.Empty);
        }

        /// <summary>
        /// The surface is unloaded with the control, while the panel no longer follows the host.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Setting _Surface_pm to null makes a second Dispose call skip the teardown. The panel
            // and undo engine are switched off before the surface disposes its components, so
            // those removals are not followed or recorded.
            if (disposing && _Surface_pm != null)
            {
                DesignPanel.IsActive = false;
                _Undo_pm.Enabled = false;
                _Surface_pm.Dispose();
                _Surface_pm = null;
            }
            base.Dispose(disposing);
        }

        internal DesignerPanel DesignPanel
        {
            // Resolved on every access from the host's current root designer, so callers should
            // not cache the panel.
            get { return ((ReportRootDesigner_zm)_Host_pm.GetDesigner(_Host_pm.RootComponent)).Panel; }
        }

        #region public surface

        public obtaDexReport Report
        {
            get { return (obtaDexReport)_Host_pm.RootComponent; }
        }

        /// <summary>
        /// The layout file last loaded or saved; Save writes to it.
        /// </summary>
        public string FileName
        {
            get { return _FileName_pm; }
        }

        /// <summary>
        /// The report's data source. Its fields are listed beside the toolbox and can be dragged
        /// onto a section as bound text boxes.
        /// </summary>
        public object DataSource
        {
            get { return _DataSource_pm; }
            set
            {
                _DataSource_pm = value;
                // The value is kept in _DataSource_pm as well, so AfterLoad_pm can give it to the
                // report again after every load.
                Report.DataSource = value;
                _FieldList_pm.Items.Clear();
                if (value != null)
                {
                    // GetListItemProperties returns the item properties of a list, or the object's
                    // own properties otherwise. Only their names are listed. A null value leaves
                    // the field list empty.
                    foreach (PropertyDescriptor pd in ListBindingHelper.GetListItemProperties(value))
                        _FieldList_pm.Items.Add(pd.Name);
                }
            }
        }

        public bool ShowGrid
        {
            get { return DesignPanel.IsShowGrid; }
            set
            {
                DesignPanel.IsShowGrid = value;
                _GridButton_pm.Checked = value;
            }
        }

        public void NewReport()
        {
            ClearDocument_pm();
            // Order matters: the container is cleared first, then the panel builds the new layout,
            // then AfterLoad_pm runs.
            DesignPanel.LoadNew();
            AfterLoad_pm(null);
        }

        /// <summary>
        /// Opens a layout file; a file that does not exist yet gives a new report that Save will
        /// write there.
        /// </summary>
        public void LoadLayout(string fileName)
        {
            if (!File.Exists(fileName))
            {
                // NewReport ends in AfterLoad_pm(null), which clears the file name. The name is
                // therefore set after it, so a later Save writes to this path.
                NewReport();
                _FileName_pm = fileName;
                return;
            }
            ClearDocument_pm();
            DesignPanel.LoadLayout(fileName, _Host_pm, string.Empty);
            AfterLoad_pm(fileName);
        }

        public void SaveLayout(string fileName)
        {
            Report.SaveLayout(fileName);
            // FileName changes only after Report.SaveLayout returns. If the save throws, the
            // previous name stays.
            _FileName_pm = fileName;
        }

        public void LoadLayout(Stream stream)
        {
            ClearDocument_pm();
            // Unlike the file overload, this leaves FileName null, so Save will prompt for a path.
            DesignPanel.LoadLayout(ref stream, _Host_pm, string.Empty);
            AfterLoad_pm(null);
        }

        public void SaveLayout(Stream stream)
        {
            // Writes to the stream only; FileName is unchanged.
            Report.SaveLayout(ref stream);
        }

        public void PageSetup()
        {
            DesignPanel.PageSetup(this, EventArgs.Empty);
        }

        public void AddSection(SectionType type)
        {
            DesignPanel.AddSection(type);
        }

        /// <summary>
        /// Deletes the selected section with its pair; the Detail section stays.
        /// </summary>
        public void RemoveSection()
        {
            Section s = DesignPanel.SelectionUI.SectionSelected;
            // With nothing selected, or with the Detail section selected, the call does nothing.
            if (s != null && s.Type != SectionType.Detail)
                DesignPanel.RemoveSection();
        }

        public void ReOrderGroup()
        {
            DesignPanel.ReOrderGroup();
        }

        /// <summary>
        /// newOrder holds the report's group headers in their new order.
        /// </summary>
        public void ReOrderGroup(Section[] newOrder)
        {
            DesignPanel.ReOrderGroup(newOrder);
        }

        public void Undo()
        {
            // Undo and Redo go through the engine registered with the host, so they cover changes
            // recorded since the last AfterLoad_pm cleared it.
            _Undo_pm.DoUndo();
        }

        public void Redo()
        {
            _Undo_pm.DoRedo();
        }

        public void SetLocalization(Languages localization)
        {
            DesignPanel.SetLocalization(localization);
        }

        #endregion

        /// <summary>
        /// Takes the old layout's components out of the container before a new layout is made:
        /// the panel only disposes them, and their names would clash with the new ones.
        /// </summary>
        private void ClearDocument_pm()
        {
            DesignerPanel panel = DesignPanel;
            panel.IsActive = false;
            _Undo_pm.Enabled = false;
            IContainer container = _Host_pm.Container;
            // The components are copied into an ArrayList first, because removing them while
            // enumerating the live collection would break the loop. The root report stays in the
            // container.
            foreach (IComponent c in new ArrayList(container.Components))
            {
                if (c != _Host_pm.RootComponent)
                    container.Remove(c);
            }
            // Cross-section controls are also copied with GetList_pm before removal, for the same
            // reason.
            foreach (obtaDexControl c in GetList_pm(Report.CrossSectionControls))
                Report.CrossSectionControls.Remove(c);
            // Undo and the panel are switched back on only after every removal, so none of these
            // removals enter the undo history.
            _Undo_pm.Enabled = true;
            panel.IsActive = true;
        }

        /// <summary>
        /// Takes a snapshot of any enumerable, so the source can be changed while the copy is
        /// iterated.
        /// </summary>
        private static ArrayList GetList_pm(IEnumerable items)
        {
            ArrayList list = new ArrayList();
            foreach (object item in items)
                list.Add(item);
            return list;
        }

        private void AfterLoad_pm(string fileName)
        {
            _FileName_pm = fileName;
            if (_DataSource_pm != null)
                Report.DataSource = _DataSource_pm;
            // Clearing the history means Undo cannot step back into the previous document.
            _Undo_pm.Clear();
            _GridButton_pm.Checked = ShowGrid;
        }

        private void OnOpen_pm(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Report layout (*.xml)|*.xml|All files (*.*)|*.*";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    LoadLayout(dlg.FileName);
            }
        }

        private void OnSave_pm(object sender, EventArgs e)
        {
            // With no known file, the user is asked for one; cancelling returns without saving.
            // The chosen name is kept even though only SaveLayout confirms it later.
            if (string.IsNullOrEmpty(_FileName_pm))
            {
                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    dlg.Filter = "Report layout (*.xml)|*.xml|All files (*.*)|*.*";
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;
                    _FileName_pm = dlg.FileName;
                }
            }
            SaveLayout(_FileName_pm);
        }

        private void OnSelectionChanged_pm(object sender, EventArgs e)
        {
            ISelectionService ss = (ISelectionService)_Host_pm.GetService(typeof(ISelectionService));
            if (ss == null)
                return;
            // Copied into an array because PropertyGrid.SelectedObjects takes object[]. An empty
            // selection gives an empty array, and the grid shows nothing.
            ICollection sel = ss.GetSelectedComponents();
            object[] objs = new object[sel.Count];
            sel.CopyTo(objs, 0);
            _Grid_pm.SelectedObjects = objs;
        }

        /// <summary>
        /// ShowGrid changed in the property grid (or by undo) shows in the Grid button. A change
        /// made on the canvas (or by undo) shows in the property grid once it is over; the grid's
        /// own edits are not read again (Mono's Refresh would select its first row).
        /// </summary>
        private void OnComponentChanged_pm(object sender, ComponentChangedEventArgs e)
        {
            _GridButton_pm.Checked = ShowGrid;
            // No refresh is queued before the window handle exists, because BeginInvoke needs one.
            // Once a refresh is pending, later changes add no more. For example, moving three
            // controls queues a single RefreshGrid_pm.
            if (!_IsGridStale_pm && IsHandleCreated)
            {
                _IsGridStale_pm = true;
                BeginInvoke(new MethodInvoker(RefreshGrid_pm));
            }
        }

        private void RefreshGrid_pm()
        {
            // The flag is checked again here, since a PropertyValueChanged between queueing and
            // running may already have cleared it.
            if (_IsGridStale_pm)
                _Grid_pm.Refresh();
            _IsGridStale_pm = false;
        }

        private void OnLayoutChanged_pm(object sender, LayoutChangedArgs e)
        {
            if (LayoutChanged != null)
                LayoutChanged(sender, e);
        }

        private void OnToolDrag_pm(object sender, ItemDragEventArgs e)
        {
            ListViewItem li = e.Item as ListViewItem;
            // The Tag test filters out the Pointer item and anything else that is not a
            // ToolboxItem.
            if (li != null && li.Tag is ToolboxItem)
                _ToolList_pm.DoDragDrop(_Toolbox_pm.SerializeToolboxItem((ToolboxItem)li.Tag), DragDropEffects.Copy);
        }

        /// <summary>
        /// A field is dragged as the text "DataField.name"; the panel drops it as a bound text box.
        /// </summary>
        private void OnFieldMouseDown_pm(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 when the point is not over an item, which the i >= 0 test
            // rejects. For example, a field "Price" is dragged as "DataField.Price".
            int i = _FieldList_pm.IndexFromPoint(e.Location);
            if (e.Button == MouseButtons.Left && i >= 0)
                _FieldList_pm.DoDragDrop("DataField." + _FieldList_pm.Items[i], DragDropEffects.Copy);
        }

        /// <summary>
        /// 16 by 16 images drawn here: 0 bold, 1 italic, 2 underline, 3 strike-out, 4-6 align left,
        /// centre, right, 7 font, 8 colour, 9 bullets (the rich-text editor's toolbar), 10 the
        /// data icon of the Detail band.
        /// </summary>
        internal static ImageList CreateImageList()
        {
            ImageList il = new ImageList();
            il.ImageSize = new Size(16, 16);
            il.ColorDepth = ColorDepth.Depth32Bit;
            string[] glyphs = { "B", "I", "U", "S" };
            FontStyle[] styles = { FontStyle.Bold, FontStyle.Italic, FontStyle.Underline, FontStyle.Strikeout };
            // Eleven images are drawn, so the indices 0–10 listed above stay fixed. Any new image
            // must be appended so that existing indices do not move.
            for (int i = 0; i < 11; i++)
            {
                Bitmap bmp = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    if (i < 4 || i == 7)
                    {
                        // The four style glyphs are drawn with their style plus Bold; for example,
                        // index 1 draws "I" in bold italic. Index 7 draws a bold "A".
                        using (Font f = new Font("Arial", 9, i < 4 ? styles[i] | FontStyle.Bold : FontStyle.Bold))
                            g.DrawString(i < 4 ? glyphs[i] : "A", f, Brushes.Black, 1, 1);
                    }
                    else if (i < 7)
                    {
                        for (int row = 0; row < 4; row++)
                        {
                            // Alternate rows are 12 and 8 pixels long at y = 3, 6, 9, 12. Index 4
                            // starts each row at x = 2. Index 5 centres it, so the 8-pixel row
                            // starts at (16 − 8) / 2 = 4. Index 6 right-aligns it, starting at 14
                            // − 8 = 6.
                            int w = row % 2 == 0 ? 12 : 8;
                            int x = i == 4 ? 2 : i == 5 ? (16 - w) / 2 : 14 - w;
                            g.DrawLine(Pens.Black, x, 3 + row * 3, x + w, 3 + row * 3);
                        }
                    }
                    else if (i == 8)
                    {
                        g.FillRectangle(Brushes.Red, 2, 2, 6, 6);
                        g.FillRectangle(Brushes.Green, 8, 2, 6, 6);
                        g.FillRectangle(Brushes.Blue, 2, 8, 12, 6);
                    }
                    else if (i == 9)
                    {
                        for (int row = 0; row < 3; row++)
                        {
                            // Three bullet rows, 5 pixels apart, each a 3-pixel dot followed by a
                            // line from x = 7 to x = 14.
                            g.FillEllipse(Brushes.Black, 2, 2 + row * 5, 3, 3);
                            g.DrawLine(Pens.Black, 7, 3 + row * 5, 14, 3 + row * 5);
                        }
                    }
                    else
                    {
                        // A database cylinder.
                        using (Brush b = new SolidBrush(Color.SteelBlue))
                        {
                            g.FillRectangle(b, 3, 4, 10, 9);
                            g.FillEllipse(b, 3, 10, 10, 4);
                        }
                        // The lighter top ellipse is drawn after the body, so it sits over the
                        // rectangle's top edge.
                        g.FillEllipse(Brushes.LightSteelBlue, 3, 2, 10, 4);
                        g.DrawEllipse(Pens.Navy, 3, 2, 10, 4);
                    }
                }
                il.Images.Add(bmp);
            }
            return il;
        }
    }
}
