/*
 * Tracks a mouse-drawn rectangle or line in the report designer and turns it into a new report
 * control. Callers set ControlType, StartSection and StartPoint, then EndPoint. Setting EndPoint
 * marks the gesture as finished and turns the two corners into a left, top, width and height box.
 * DrawSelection paints that box, or a line, while Invalidate and InvalidUpdate repaint the
 * affected area of the designer panel. DoAddControl creates the component through the designer
 * host inside a transaction and places it in a section or in the report's cross-section list, and
 * Reset clears the gesture state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace DataReports.Design
{
    internal class AddControlUIService
    {
        private string _DataField_pm;
        /// <summary>
        /// Left, Top, Width and Height are only computed by SetLocationSize_pm, so they are always
        /// non-negative and relative to the start section.
        /// </summary>
        private float _Left_pm;
        private float _Top_pm;
        private float _Width_pm;
        private float _Height_pm;
        private bool _IsAddControl_pm;
        private bool _IsDragging_pm;
        /// <summary>
        /// Set only by the EndPoint setter and cleared by Reset; DoAddControl and DrawSelection do
        /// nothing until it is true.
        /// </summary>
        private bool _IsValidFinish_pm;

        private PointF _StartPoint_pm;
        private PointF _EndPoint_pm;

        private ControlType _Type_pm;

        private DesignerSection _StartSection_pm;
        private DesignerSection _EndSection_pm;

        /// <summary>
        /// Holds the area last handed to the panel for repainting; InvalidUpdate grows it each
        /// time.
        /// </summary>
        private Rectangle _InvalidRect_pm;

        private DesignerPanel _designerpanel_pm;
        private IDesignerHost _host_pm;

        /// <summary>
        /// The panel supplies the Report and is repainted by InvalidUpdate; the host creates
        /// components and transactions.
        /// </summary>
        internal AddControlUIService(DesignerPanel designerpanel_pm,IDesignerHost host_pm)
        {
            _designerpanel_pm = designerpanel_pm;
            _host_pm = host_pm;
        }
        internal ControlType ControlType
        {
            get 
            {
                return _Type_pm;
            }
            set 
            {
                _Type_pm = value;
            }
        }
        
        internal bool IsAddControl
        {
            set 
            {
                _IsAddControl_pm = value;
            }
            get 
            {
                return _IsAddControl_pm;
            }
        }
        internal bool IsDragging
        {
            set
            {
                _IsDragging_pm = value;
            }
            get 
            {
                return _IsDragging_pm;
            }
        }

        internal DesignerSection StartSection 
        {
            set 
            {
                _StartSection_pm = value;
            }
            get 
            {
                return _StartSection_pm;
            }
        }

        internal DesignerSection EndSection
        {
            set
            {
                _EndSection_pm = value;
            }
            get
            {
                return _EndSection_pm;
            }
        }

        internal string DataField 
        {
            set 
            {
                _DataField_pm = value;
            }
            get 
            {
                return _DataField_pm;
            }
        }
        internal PointF StartPoint
        {
            set 
            {
                _StartPoint_pm = value;
            }
            get 
            {
                return _StartPoint_pm;
            }
        }
        /// <summary>
        /// StartPoint must already be set, because the setter rebuilds the box from both points at
        /// once; for example, start (50,30) and end (20,80) give left 20, width 30, top 30, height
        /// 50.
        /// </summary>
        internal PointF EndPoint
        {
            set 
            {
                _EndPoint_pm = value;
                _IsValidFinish_pm = true;
                SetLocationSize_pm();
            }
            get 
            {
                return _EndPoint_pm;
            }
        }

        /// <summary>
        /// c is null on return when no control was added; IsVsInternal_pm becomes false once a
        /// transaction opens and true only after a commit.
        /// </summary>
        internal void DoAddControl(int ReportWidth_pm,string InputName_pm,out obtaDexControl c,ref bool IsVsInternal_pm)
        {
            c = null;
            if (_IsValidFinish_pm)
            {
                // A line only needs distinct endpoints, so a purely horizontal or vertical line
                // (zero width or height) is still allowed; a page break needs no area at all;
                // a cross-section line needs only height; every other type is rejected when either
                // dimension is zero.
                if (_Type_pm == ControlType.Line)
                {
                    if (_StartPoint_pm.Equals(_EndPoint_pm))
                        return;
                }
                else if (_Type_pm == ControlType.PageBreak)
                {
                }
                else if((_Width_pm == 0 && _Type_pm != ControlType.CrossSectionLine) || _Height_pm == 0)
                    return;

                obtaDexReport report = _designerpanel_pm.Report;
                // The scaled left margin is subtracted from X positions below, so section controls
                // store positions inside the margin; for example, Margins.Left 0.5 gives 48, and a
                // drag at X 100 is stored as 52.
                float report_left_margin = report.ShowMargin ? report.Margins.Left * 96.0f : 0.0f;
                // All component creation and property changes fall into one undo unit; if no
                // control is created, the transaction is disposed without Commit and so is
                // cancelled.
                using (DesignerTransaction t = _host_pm.CreateTransaction("Add-" + _Type_pm.ToString())) {
                    IsVsInternal_pm = false;

                    c = (obtaDexControl)CreateControl_pm();
                    if (c != null) {

                        // Cross-section controls use raw drawn coordinates, not margin-adjusted
                        // ones, keep a single X for both ends, and end in the start section when
                        // no end section was set.
                        if (_Type_pm == ControlType.CrossSectionBox) {
                            CrossSectionBox box = (CrossSectionBox)c;
                            box.StartSection = _StartSection_pm.Section;
                            box.StartPointX = _StartPoint_pm.X;
                            box.StartPointY = _StartPoint_pm.Y;
                            box.EndSection = (_EndSection_pm != null ? _EndSection_pm.Section : box.StartSection);
                            box.EndPointX = box.StartPointX;
                            box.EndPointY = _EndPoint_pm.Y;
                            box.Width = this._Width_pm;
                            // They join the report's CrossSectionControls rather than any
                            // section's Controls, so the method returns before the section code
                            // below.
                            _designerpanel_pm.Report.CrossSectionControls.Add(box);
                            t.Commit();
                            IsVsInternal_pm = true;
                            return;
                        }
                        if (_Type_pm == ControlType.CrossSectionLine) {
                            CrossSectionLine csLine = (CrossSectionLine)c;
                            csLine.StartSection = _StartSection_pm.Section;
                            csLine.StartPointX = _StartPoint_pm.X;
                            csLine.StartPointY = _StartPoint_pm.Y;
                            csLine.EndSection = (_EndSection_pm != null ? _EndSection_pm.Section : csLine.StartSection);
                            csLine.EndPointX = csLine.StartPointX;
                            csLine.EndPointY = _EndPoint_pm.Y;
                            _designerpanel_pm.Report.CrossSectionControls.Add(csLine);
                            t.Commit();
                            IsVsInternal_pm = true;
                            return;
                        }
                        // Every remaining type goes into the section where the drag began, even if
                        // it ended elsewhere.
                        Section sc = _StartSection_pm.Section;
                        if (_Type_pm == ControlType.Line)
                        {
                            obtaDexLine line = (obtaDexLine)c;
                            // Lines use the actual start and end points rather than the box, so
                            // the drawn direction is kept.
                            line.X1 = _StartPoint_pm.X - report_left_margin;
                            line.Y1 = _StartPoint_pm.Y;
                            line.X2 = _EndPoint_pm.X - report_left_margin;
                            line.Y2 = _EndPoint_pm.Y;
                        }
                        else
                            if (_Type_pm == ControlType.PageBreak)
                            {
                                // A page break takes only its vertical position from the drag.
                                c.Top = this._Top_pm;
                            }
                            else
                            {
                                // A drag that began inside the margin would give a negative left,
                                // which is clamped to 0; for example, left 30 with margin 48 gives
                                // -18, stored as 0.
                                float left_pm = _Left_pm - report_left_margin;
                                c.DataField = _DataField_pm;
                                c.Location = new PointF(left_pm < 0 ? 0 : left_pm, _Top_pm);
                                c.Size = new SizeF(_Width_pm, _Height_pm);
                                if (_Type_pm == ControlType.Chart) {
                                    obtaDexChart chart1 = (obtaDexChart)c;
                                    // Charts are enlarged to at least 350 by 100 after the drawn
                                    // size is applied.
                                    if (c.Width < 350) {
                                        c.Width = (float)350;
                                    }
                                    if (c.Height < 100) {
                                        c.Height = (float)100;
                                    }
                                    // The inner chart is also created through the host; when it
                                    // comes back empty it gets one area, one series and one legend
                                    // so it has something to show.
                                    ChartEx ex1 = (ChartEx)_host_pm.CreateComponent(typeof(ChartEx));
                                    if ((ex1.ChartAreas.Count == 0) && (ex1.Series.Count == 0)) {
                                        ex1.ChartAreas.Add(new System.Windows.Forms.DataVisualization.Charting.ChartArea());
                                        ex1.Series.Add(new System.Windows.Forms.DataVisualization.Charting.Series());
                                        ex1.Legends.Add(new System.Windows.Forms.DataVisualization.Charting.Legend());
                                    }

                                    chart1.Chart = ex1;
                                    ex1.Parent = chart1;
                                }
                            }
                        // Index is taken before Add, so the new control gets the next index at the
                        // end of the section's list.
                        c.Parent = sc;
                        c.Index = sc.Controls.Count;
                        sc.Controls.Add(c);
                        ForceSectionUpdate(sc);
                        t.Commit();
                        IsVsInternal_pm = true;
                    }
                }
            }
        }
        /// <summary>
        /// Writes IsDirty back with its own value through its property descriptor, so the write is
        /// seen as a property change of the section even though the value does not change.
        /// </summary>
        private void ForceSectionUpdate(Section s) {
            TypeDescriptor.GetProperties(s)["IsDirty"].SetValue(s, s.IsDirty);
        }

        /// <summary>
        /// Maps the current type to its component class; any other type returns null, and
        /// DoAddControl then adds nothing.
        /// </summary>
        private IComponent CreateControl_pm() 
        {
            if (_Type_pm == ControlType.Label) 
            {
                return _host_pm.CreateComponent(typeof(obtaDexLabel));
            }
            if (_Type_pm == ControlType.TextBox) 
            {
                return _host_pm.CreateComponent(typeof(obtaDexTextBox));
            }
            if (_Type_pm == ControlType.Barcode)
            {
                return _host_pm.CreateComponent(typeof(obtaDexBarcode));
            }
            if (_Type_pm == ControlType.Line) 
            {
                return _host_pm.CreateComponent(typeof(obtaDexLine));
            }
            if (_Type_pm == ControlType.Shape) 
            {
                return _host_pm.CreateComponent(typeof(obtaDexShape));
            }
            if (_Type_pm == ControlType.Picture) 
            {
                return _host_pm.CreateComponent(typeof(obtaDexPicture));
            }
            if (_Type_pm == ControlType.PageBreak)
            {
                return _host_pm.CreateComponent(typeof(obtaDexPageBreak));
            }
            if (_Type_pm == ControlType.CheckBox)
            {
                return _host_pm.CreateComponent(typeof(obtaDexCheckBox));
            }
            if (_Type_pm == ControlType.RichText)
            {
                return _host_pm.CreateComponent(typeof(obtaDexRichText));
            }
            if (_Type_pm == ControlType.SubReport)
            {
                return _host_pm.CreateComponent(typeof(obtaDexSubReport));
            }
            if (_Type_pm == ControlType.CrossSectionBox) {
                return (CrossSectionBox)this._host_pm.CreateComponent(typeof(CrossSectionBox));
            }
            if (_Type_pm == ControlType.CrossSectionLine) {
                return (CrossSectionLine)this._host_pm.CreateComponent(typeof(CrossSectionLine));
            }
            if (_Type_pm == ControlType.Chart) {
                return (obtaDexChart)this._host_pm.CreateComponent(typeof(obtaDexChart));
            }
            return null;
        }

        /// <summary>
        /// Orders the corners so the box starts at the smaller coordinate whichever way the mouse
        /// moved.
        /// </summary>
        private void SetLocationSize_pm()
        {
            if (_StartPoint_pm.X > _EndPoint_pm.X)
            {
                _Left_pm = _EndPoint_pm.X;
                _Width_pm = _StartPoint_pm.X - _EndPoint_pm.X;
            }
            else
            {
                _Left_pm = _StartPoint_pm.X;
                _Width_pm = _EndPoint_pm.X - _StartPoint_pm.X;
            }
            if (_StartPoint_pm.Y > _EndPoint_pm.Y)
            {
                _Top_pm = _EndPoint_pm.Y;
                // Reads the same values through the properties, so it matches the other branches.
                _Height_pm = StartPoint.Y - EndPoint.Y;
            }
            else
            {
                _Top_pm = _StartPoint_pm.Y;
                _Height_pm = _EndPoint_pm.Y - _StartPoint_pm.Y;
            }
        }

        /// <summary>
        /// Draws in the start section's own coordinates; a line joins the actual points, and other
        /// types get a 2-pixel semi-transparent black outline with the floats truncated to ints.
        /// </summary>
        internal void DrawSelection(Graphics g)
        {
            if (_IsValidFinish_pm)
            {
                if(_Type_pm == ControlType.Line)
                    g.DrawLine(SystemPens.WindowFrame,_StartPoint_pm,_EndPoint_pm);
                else
                {
                    using (Pen pen = new Pen(Color.FromArgb(200, Color.Black), 2.0f))
                    {
                        Rectangle rec = new Rectangle((int)_Left_pm, (int)_Top_pm, (int)_Width_pm, (int)_Height_pm);
                        g.DrawRectangle(pen, rec);
                    }
                }
            }
        }

        /// <summary>
        /// Left, Top, type and sections keep their values; Left and Top are recomputed on the next
        /// EndPoint set.
        /// </summary>
        internal void Reset()
        {
            _Width_pm = _Height_pm = 0;
            _IsAddControl_pm = _IsDragging_pm = _IsValidFinish_pm = false;
            _StartPoint_pm = new PointF(0, 0);
            _EndPoint_pm = new PointF(0, 0);
            _DataField_pm = string.Empty;
        }

        /// <summary>
        /// Records the current box in panel coordinates by adding the section's TranslatePoint;
        /// nothing is repainted here, since this only sets the starting area for InvalidUpdate.
        /// </summary>
        internal void Invalidate()
        {
            _InvalidRect_pm = new Rectangle((int)(_Left_pm + _StartSection_pm.TranslatePoint.X), (int)(_Top_pm + _StartSection_pm.TranslatePoint.Y), (int)_Width_pm, (int)_Height_pm);
        }
        /// <summary>
        /// Repaints both the current box and every area recorded before, so the trail of an outline
        /// that shrank or moved is erased.
        /// </summary>
        internal void InvalidUpdate()
        {
            Rectangle update_rec = new Rectangle((int)(_Left_pm + _StartSection_pm.TranslatePoint.X), (int)(_Top_pm + _StartSection_pm.TranslatePoint.Y), (int)_Width_pm, (int)_Height_pm);
            update_rec = Rectangle.Union(update_rec, _InvalidRect_pm);
            _InvalidRect_pm = update_rec;
            // The 12-pixel margin on each side covers the outline pen and line ends; for example,
            // previous (10,10,20,20) with current (15,15,40,5) unites to (10,10,45,20) and
            // repaints (-2,-2,69,44).
            update_rec.Inflate(12, 12);
            _designerpanel_pm.Invalidate(update_rec);
            // Update paints the invalidated area at once rather than waiting for the next paint
            // message.
            _designerpanel_pm.Update();
        }
    }
}
