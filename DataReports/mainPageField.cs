/*
 * Tracks which settings of one report page field have been edited away from the values stored in
 * that field, and lays the field out across page columns. A SetMain* factory creates the wrapper,
 * fills one typed field, points PF at it, records cType and finally subscribes one On*Changed
 * handler to the control's OnPropertyChanged event. The handlers depend on that order because they
 * dereference their typed field. Each event is routed by its change type to a private setter,
 * which compares e.NewValue with the stored data and sets or clears one bit in the matching group
 * of propertieschanged. SetMutliColBounds separately reads cType and the stored bounds or line end
 * points to build shifted per-column copies, so it also needs a factory to have run first: a bare
 * constructor leaves PF and linField null.
 */
using System;
using System.Drawing;

namespace DataReports
{
    /// <summary>
    /// Wraps one field placed on a report page. PF always points at the same object as whichever
    /// typed field the SetMain* factory filled; the other typed fields stay null. propertieschanged
    /// collects one flag per setting whose latest value differs from the value held in that field's
    /// data.
    /// </summary>
    internal class mainPageField
    {
        /// <summary>
        /// Set by every factory. SetMutliColBounds tests it against ControlType.Line to choose
        /// between line end points and rectangular bounds. The cross-section factory copies it from
        /// the control, so its value there is not fixed by the factory.
        /// </summary>
        internal ControlType cType;
        internal int FRIndex;

        /// <summary>
        /// This is the base-typed view of the active field. SetMutliColBounds reads PF.bounddata
        /// for every type except lines, including page breaks, rich text, subreports and charts.
        /// </summary>
        internal PageField PF;
        /// <summary>
        /// A factory fills exactly one of these typed fields. Each On*Changed handler reads the
        /// typed field of its own kind, so a handler works only on a wrapper built by its matching
        /// factory.
        /// </summary>
        internal TextBoxField tbxField;
        internal LabelField lblField;
        internal LineField linField;
        internal CheckBoxField cbxField;
        internal PictureField picField;
        internal ShapeField shpField;
        /// <summary>
        /// Only SetMainPageBreak fills this field, with a plain PageField, which is the same
        /// declared type as PF.
        /// </summary>
        internal PageField pbField;
        internal RichTextField rtfField;
        internal PageSRField srField;
        internal BarcodeField barField;
        internal CrossSectionField crossSectionField;
        internal ChartField chartField;
        /// <summary>
        /// Handlers pass its groups (Bound, Text, Color, Line, LineBase, Image, Shape,
        /// CrossSection, Check, Bar, BarBase, BarCap, BarText, BarUPC, Margin) by ref, so the
        /// setters edit them in place. Flags persist from one event to the next, and nothing in
        /// this class resets them.
        /// </summary>
        internal PropertiesChanged propertieschanged;

        //indexed array, multicolumn setting
        internal BoundData[] colBoundData;

        /// <summary>
        /// Only lines fill this array; every other type uses colBoundData. Neither array is rebuilt
        /// when a later event changes the stored bounds or end points, so SetMutliColBounds has to
        /// run again for the columns to follow.
        /// </summary>
        internal LineBaseData[] colLineBaseData;

        /// <summary>
        /// Only propertieschanged is created here. PF and every typed field stay null, and cType
        /// keeps its default, until a SetMain* factory fills them.
        /// </summary>
        internal mainPageField()
        {
            propertieschanged = new PropertiesChanged();
        }

        /// <summary>
        /// Fills the per-column position arrays for a multi-column page. Lines use their end points
        /// (colLineBaseData); every other type uses its bounds (colBoundData). Only one of the two
        /// arrays is rebuilt per call, so the other keeps whatever it held before.
        /// </summary>
        internal void SetMutliColBounds(int colCount_pm, float delX)
        {
            // The Line test reads linField, and only SetMainLine fills that field. A wrapper whose
            // cType is Line is therefore expected to come from that factory.
            if (cType == ControlType.Line)
            {
                // colCount_pm of 0 gives an empty array and the loop does nothing. A negative
                // count throws when the array is allocated.
                this.colLineBaseData = new LineBaseData[colCount_pm];
                // The base end points are read once into this local, and every column is cloned
                // from it with an offset of delX * col.
                LineBaseData baseData = this.linField.linebasedata;
                for (int col = 0; col < colCount_pm; col++)
                {
                    // Column 0 takes the field's own data as it stands. Each later column is a
                    // clone shifted by delX times its index; with delX = 200, column 2 is shifted
                    // by 400.
                    this.colLineBaseData[col] = (col > 0) ? LineBaseData.Clone(ref baseData, delX * col, false) : baseData;
                }
            }
            else
            {
                // The array is sized anew on each call, so a later call with fewer columns drops
                // the extra entries instead of keeping them.
                this.colBoundData = new BoundData[colCount_pm];
                BoundData bound = this.PF.bounddata;
                for (int col = 0; col < colCount_pm; col++)
                {
                    // Same rule as for lines: column 0 uses the field's own bounds and column n is
                    // shifted by delX * n.
                    this.colBoundData[col] = (col > 0) ? BoundData.Clone(ref bound, delX * col, false) : bound;
                }
            }
        }

        /// <summary>
        /// Each SetMain* factory replaces whatever mPF_pm held with a new wrapper, then subscribes
        /// the wrapper to the control's change event. The control's event list then holds a
        /// reference to the wrapper for as long as the control keeps that subscription.
        /// </summary>
        internal static void SetMainTextField(ref mainPageField mPF_pm, ref obtaDexControl c)
        {
            // A new wrapper is created on each call, so flags and column arrays from a wrapper the
            // variable held before are not carried over. The caller's variable receives the new
            // wrapper through ref.
            mPF_pm = new mainPageField();
            mPF_pm.tbxField = new TextBoxField(ref c);
            // PF is assigned from the typed field, so code that knows only PageField can still
            // reach this text box's bounds through PF.
            mPF_pm.PF = mPF_pm.tbxField;
            mPF_pm.cType = ControlType.TextBox;

            // Subscribing comes last. By then tbxField is set, so the handler can dereference it
            // on the first event it receives.
            c.OnPropertyChanged += new PropertyChanged(mPF_pm.OnTextBoxFieldChanged);
        }

        internal static void SetMainLabel(ref mainPageField mPF_pm, ref obtaDexControl c)
        {
            mPF_pm = new mainPageField();
            mPF_pm.lblField = new LabelField(ref c);
            mPF_pm.PF = mPF_pm.lblField;
            mPF_pm.cType = ControlType.Label;

            // Labels track the same three change types as text boxes (Bound, TextFormat and
            // Color), each compared with lblField's own data.
            c.OnPropertyChanged += new PropertyChanged(mPF_pm.OnLabelFieldChanged);
        }

        internal static void SetMainLine(ref mainPageField mPF_pm, ref obtaDexControl c)
        {
            mPF_pm = new mainPageField();
            mPF_pm.linField = new LineField(ref c);
            mPF_pm.PF = mPF_pm.linField;
            // cType Line makes SetMutliColBounds copy linebasedata for each column instead of
            // bounds.
            mPF_pm.cType = ControlType.Line;

            // The line handler tracks Bound, Line and LineBase changes. End points are kept in the
            // LineBase group, apart from the rectangle.
            c.OnPropertyChanged += new PropertyChanged(mPF_pm.OnLineFieldChanged);
        }
        internal static void SetMainPicture(ref mainPageField mPF_pm, ref obtaDexControl c)
        {
            mPF_pm = new mainPageField();
            mPF_pm.picField = new PictureField(ref c);
            mPF_pm.PF = mPF_pm.picField;
            mPF_pm.cType = ControlType.Picture;

            // Pictures track Bound and Image. OnPictureFieldChanged ignores the Color type, so a
            // back color counts only when it comes with the Image change type.
            c.OnPropertyChanged += new PropertyChanged(mPF_pm.OnPictureFieldChanged);
        }
        internal static void SetMainCheck(ref mainPageField mPF_pm, ref obtaDexControl c)
        {
            mPF_pm = new mainPageField();
            mPF_pm.cbxField = new CheckBoxField(ref c);
            mPF_pm.PF = mPF_pm.cbxField;
            mPF_pm.cType = ControlType.CheckBox;

            // OnCheckBoxFieldChanged reads cbxField.Info.CheckBox on every event, so that chain
            // has to be reachable from this subscription on.
            c.OnPropertyChanged += new PropertyChanged(mPF_pm.OnCheckBoxFieldChanged);

        }
        internal static void SetMainShape(ref mainPageField mPF_pm, ref obtaDexControl c)
        {
            mPF_pm = new mainPageField();
            mPF_pm.shpField = new ShapeField(ref c);
            mPF_pm.PF = mPF_pm.shpField;
            mPF_pm.cType = ControlType.Shape;

            // Shapes track Bound and Shape. The Shape group reuses the line style, line color and
            // line weight property ids but writes its own ShapeChanged bits.
            c.OnPropertyChanged += new PropertyChanged(mPF_pm.OnShapeFieldChanged);
        }

        /// <summary>
        /// cType is copied from the control rather than fixed here, so one factory serves every
        /// control type that uses a cross-section field.
        /// </summary>
        internal static void SetMainCrossSectionControl(ref mainPageField mPF_pm, ref obtaDexControl c)
        {
            mPF_pm = new mainPageField();
            mPF_pm.crossSectionField = new CrossSectionField(ref c);
            mPF_pm.PF = mPF_pm.crossSectionField;
            mPF_pm.cType = c.Type;

            // OnCrossSectionFieldChanged handles only the CrossSection type, so moving or resizing
            // a cross-section field sets no Bound flag.
            c.OnPropertyChanged += new PropertyChanged(mPF_pm.OnCrossSectionFieldChanged);
        }

        /// <summary>
        /// A page break gets no change handler, so nothing is ever recorded in its
        /// propertieschanged.
        /// </summary>
        internal static void SetMainPageBreak(ref mainPageField mPF_pm, ref obtaDexControl c)
        {
            mPF_pm = new mainPageField();
            mPF_pm.pbField = new PageField(ref c);
            mPF_pm.PF = mPF_pm.pbField;
            // Because no handler is subscribed, the only use this wrapper has in the shown code is
            // to carry PF and cType for SetMutliColBounds.
            mPF_pm.cType = ControlType.PageBreak;
        }

        /// <summary>
        /// The rich text field is built by the caller and passed in, so its change event is reached
        /// through rtf_pm.control rather than through a obtaDexControl argument.
        /// </summary>
        internal static void SetMainRichText(ref mainPageField mPF_pm, ref RichTextField rtf_pm)
        {
            mPF_pm = new mainPageField();
            mPF_pm.rtfField = rtf_pm;
            // PF refers to the field the caller passed, so SetMutliColBounds reads that field's
            // own bounddata.
            mPF_pm.PF = mPF_pm.rtfField;
            mPF_pm.cType = ControlType.RichTextField;

            // OnRTFChanged handles only Bound and Color, so text-format events for rich text are
            // dropped.
            rtf_pm.control.OnPropertyChanged += new PropertyChanged(mPF_pm.OnRTFChanged);
        }

        /// <summary>
        /// The subreport field also comes from the caller. OnSRChanged has an empty body, so
        /// nothing is recorded for it.
        /// </summary>
        internal static void SetMainSubReport(ref mainPageField mPF_pm, ref PageSRField psr_pm)
        {
            mPF_pm = new mainPageField();
            mPF_pm.srField = psr_pm;
            // The subreport is laid out through PF like other types that are not lines, even
            // though its handler records nothing.
            mPF_pm.PF = mPF_pm.srField;
            mPF_pm.cType = ControlType.SubReport;

            psr_pm.control.OnPropertyChanged += new PropertyChanged(mPF_pm.OnSRChanged);
        }

        internal static void SetMainBarcode(ref mainPageField mPF_pm, ref obtaDexControl c)
        {
            mPF_pm = new mainPageField();
            mPF_pm.barField = new BarcodeField(ref c);
            mPF_pm.PF = mPF_pm.barField;
            mPF_pm.cType = ControlType.Barcode;

            // Barcodes have the widest handler. It covers eight change types, each with its own
            // flags group and its own data object on barField.
            c.OnPropertyChanged += new PropertyChanged(mPF_pm.OnBarcodeFieldChanged);
        }

        internal static void SetMainChart(ref mainPageField mPF_pm, ref obtaDexControl c)
        {
            mPF_pm = new mainPageField();
            mPF_pm.chartField = new ChartField(ref c);
            mPF_pm.PF = mPF_pm.chartField;
            mPF_pm.cType = ControlType.Chart;

            // OnChartFieldChanged records only Bound changes and drops every other change type.
            c.OnPropertyChanged += new PropertyChanged(mPF_pm.OnChartFieldChanged);
        }

        /// <summary>
        /// Each On*Changed handler routes an event to the setter for its group of settings. Change
        /// types a field does not handle are ignored.
        /// </summary>
        internal void OnTextBoxFieldChanged(object sender_pm, PropertyChangedArgs e)
        {
            // e.Type selects the settings group, and the setter then matches e.Property inside
            // that group. A property from another group is ignored; for example, a Color event
            // that carries TextFont changes nothing.
            switch (e.Type)
            {
                case PropertyChangeType.Bound:
                    // The bool returned by SetBoundChanged_pm is discarded here. Only the
                    // check-box handler acts on it.
                    SetBoundChanged_pm(ref this.propertieschanged.Bound, e, this.tbxField.bounddata);
                    return;
                case PropertyChangeType.TextFormat:
                    // Text settings are compared with tbxField.textdata, the values stored in the
                    // field, not with whatever the control held before this event.
                    SetTextChanged_pm(ref this.propertieschanged.Text, e, this.tbxField.textdata);
                    return;
                case PropertyChangeType.Color:
                    SetColorChanged_pm(ref this.propertieschanged.Color, e, this.tbxField.colordata);
                    return;
            }
        }

        internal void OnLabelFieldChanged(object sender_pm, PropertyChangedArgs e)
        {
            switch (e.Type)
            {
                case PropertyChangeType.Bound:
                    SetBoundChanged_pm(ref this.propertieschanged.Bound, e, this.lblField.bounddata);
                    return;
                case PropertyChangeType.TextFormat:
                    SetTextChanged_pm(ref this.propertieschanged.Text, e, this.lblField.textdata);
                    return;
                case PropertyChangeType.Color:
                    SetColorChanged_pm(ref this.propertieschanged.Color, e, this.lblField.colordata);
                    return;
            }
        }

        internal void OnLineFieldChanged(object sender_pm, PropertyChangedArgs e)
        {
            switch (e.Type)
            {
                case PropertyChangeType.Bound:
                    // Bounds and end points are tracked in separate groups. A Bound event does not
                    // touch the LineBase flags, and a LineBase event does not touch the Bound
                    // flags.
                    SetBoundChanged_pm(ref this.propertieschanged.Bound, e, this.linField.bounddata);
                    return;
                case PropertyChangeType.Line:
                    SetLineChanged_pm(ref this.propertieschanged.Line, e, this.linField.linedata);
                    return;
                case PropertyChangeType.LineBase:
                    // End-point events are compared with linField.linebasedata, the same object
                    // SetMutliColBounds copies into the columns.
                    SetLineBaseChanged_pm(ref this.propertieschanged.LineBase, e, this.linField.linebasedata);
                    return;
            }
        }

        internal void OnPictureFieldChanged(object sender_pm, PropertyChangedArgs e)
        {
            switch (e.Type)
            {
                case PropertyChangeType.Bound:
                    SetBoundChanged_pm(ref this.propertieschanged.Bound, e, this.picField.bounddata);
                    return;
                case PropertyChangeType.Image:
                    // Image-type events include BackColor, which goes into ImageChanged rather
                    // than into ColorChanged.
                    SetImageChanged_pm(ref this.propertieschanged.Image, e, this.picField.imagedata);
                    return;
            }
        }

        internal void OnShapeFieldChanged(object sender_pm, PropertyChangedArgs e)
        {
            switch (e.Type)
            {
                case PropertyChangeType.Bound:
                    SetBoundChanged_pm(ref this.propertieschanged.Bound, e, this.shpField.bounddata);
                    return;
                case PropertyChangeType.Shape:
                    SetShapeChanged_pm(ref this.propertieschanged.Shape, e, this.shpField.shapedata);
                    return;
            }
        }

        internal void OnCrossSectionFieldChanged(object sender_pm, PropertyChangedArgs e)
        {
            switch (e.Type)
            {
                case PropertyChangeType.CrossSection:
                    // This group has only LineStyle, LineColor and LineWeight branches. Any other
                    // property in a CrossSection event leaves the flags as they are.
                    SetCrossSectionChanged_pm(ref this.propertieschanged.CrossSection, e, this.crossSectionField.crossSectionData);
                    return;
            }
        }

        /// <summary>
        /// The check-box and string rectangles are read before the switch, so both branches compare
        /// against the same layout.
        /// </summary>
        internal void OnCheckBoxFieldChanged(object sender_pm, PropertyChangedArgs e)
        {
            // The chain is dereferenced on every event, including Color events and types that
            // match no case.
            obtaDexCheckBox cbx_pm = this.cbxField.Info.CheckBox;
            switch (e.Type)
            {
                case PropertyChangeType.Bound:
                    // A check box is laid out again only when its width or height changed, because
                    // SetBoundChanged_pm returns true just for those. A pure move does not refresh
                    // the Check layout flags.
                    if (SetBoundChanged_pm(ref this.propertieschanged.Bound, e, this.cbxField.bounddata))
                    {
                        SetCheckLayoutChanged_pm(ref this.propertieschanged.Check, this.cbxField.checkdata, cbx_pm.CheckLayout_zm, cbx_pm.StringLayout_zm);
                    }
                    return;
                case PropertyChangeType.Color:
                    SetColorChanged_pm(ref this.propertieschanged.Color, e, this.cbxField.colordata);
                    return;
                case PropertyChangeType.Check:
                    // The layout flags are refreshed before the text flag. Both setters write into
                    // the same CheckChanged value, and each one touches only its own bits.
                    SetCheckLayoutChanged_pm(ref this.propertieschanged.Check, this.cbxField.checkdata, cbx_pm.CheckLayout_zm, cbx_pm.StringLayout_zm);
                    SetCheckTextChanged_pm(ref this.propertieschanged.Check, e, this.cbxField.checkdata);
                    return;
            }
        }

        internal void OnRTFChanged(object sender_pm, PropertyChangedArgs e)
        {
            switch (e.Type)
            {
                // Rich text uses the shared bounds and color setters, so its flags land in the
                // same Bound and Color groups as those of a text box.
                case PropertyChangeType.Bound:
                    SetBoundChanged_pm(ref this.propertieschanged.Bound, e, this.rtfField.bounddata);
                    return;
                case PropertyChangeType.Color:
                    SetColorChanged_pm(ref this.propertieschanged.Color, e, this.rtfField.colordata);
                    return;
            }
        }

        internal void OnSRChanged(object sender_pm, PropertyChangedArgs e)
        {
        }

        internal void OnBarcodeFieldChanged(object sender_pm, PropertyChangedArgs e)
        {
            switch (e.Type)
            {
                case PropertyChangeType.Bound:
                    SetBoundChanged_pm(ref this.propertieschanged.Bound, e, this.barField.bounddata);
                    return;
                case PropertyChangeType.Color:
                    // Barcode colors use the shared Color setter, so only BackColor and ForeColor
                    // are tracked for them.
                    SetColorChanged_pm(ref this.propertieschanged.Color, e, this.barField.colorData);
                    return;
                case PropertyChangeType.Bar:
                    SetBarChanged_pm(ref this.propertieschanged.Bar, e, this.barField.barData);
                    return;
                case PropertyChangeType.BarBase:
                    SetBarBaseChanged_pm(ref this.propertieschanged.BarBase, e, this.barField.barBaseData);
                    return;
                case PropertyChangeType.BarCap:
                    SetBarCapChanged_pm(ref this.propertieschanged.BarCap, e, this.barField.barCapData);
                    return;
                case PropertyChangeType.BarText:
                    SetBarTextChanged_pm(ref this.propertieschanged.BarText, e, this.barField.barTextData);
                    return;
                case PropertyChangeType.BarUPC:
                    SetBarUPCChanged_pm(ref this.propertieschanged.BarUPC, e, this.barField.barUPCData);
                    return;
                case PropertyChangeType.Margin:
                    // Margin events use the same Top and Left ids as Bound events. Because the
                    // switch has already chosen by e.Type, margin values are compared with
                    // marginData and not with the field's bounds.
                    SetMarginChanged_pm(ref this.propertieschanged.Margin, e, this.barField.marginData);
                    return;
            }
        }

        internal void OnChartFieldChanged(object sender_pm, PropertyChangedArgs e)
        {
            switch (e.Type)
            {
                case PropertyChangeType.Bound:
                    SetBoundChanged_pm(ref this.propertieschanged.Bound, e, this.chartField.bounddata);
                    return;
            }
        }

        /// <summary>
        /// Returns true only when a width or height value differs from the stored bounds. Top and
        /// Left updates never set the result.
        /// </summary>
        private static bool SetBoundChanged_pm(ref BoundChanged boundchanged, PropertyChangedArgs e, BoundData bounddata)
        {
            // With a stored Width of 100, a Width event of 120 sets the Width flag and returns
            // true. A later Width event of 100 clears the flag again and returns false.
            bool sizechanged_pm = false;
            // The properties are tested in turn, and the first match wins. A property outside
            // these six leaves every flag as it was, and the method returns false.
            if (e.Property == Properties_zm.Top_zm)
            {
                // The cast unboxes, so NewValue must be a boxed float. A boxed double or int
                // throws InvalidCastException, and null throws NullReferenceException. NaN equals
                // nothing, not even a stored NaN, so a NaN new value sets the flag each time.
                if (bounddata.Y != (float)e.NewValue)
                {
                    // Top is compared with the stored Y coordinate. OR-ing the bit in again while
                    // it is already set changes nothing.
                    boundchanged |= BoundChanged.Top;
                }
                else if ((boundchanged & BoundChanged.Top) == BoundChanged.Top)
                {
                    // The XOR runs only after the test has found the bit set, so it acts as a
                    // clear. Flags Top|Width with an unchanged Top become Width alone. Without the
                    // test, the XOR would turn a cleared bit back on.
                    boundchanged ^= BoundChanged.Top;
                }
            }
            else if (e.Property == Properties_zm.Left_zm)
            {
                // Left is compared with the stored X coordinate.
                if (bounddata.X != (float)e.NewValue)
                {
                    boundchanged |= BoundChanged.Left;
                }
                else if ((boundchanged & BoundChanged.Left) == BoundChanged.Left)
                {
                    boundchanged ^= BoundChanged.Left;
                }
            }
            else if (e.Property == Properties_zm.Width_zm)
            {
                // Width is the first case that also reports a resize to the caller through the
                // return value.
                if (bounddata.Width != (float)e.NewValue)
                {
                    boundchanged |= BoundChanged.Width;
                    sizechanged_pm = true;
                }
                else if ((boundchanged & BoundChanged.Width) == BoundChanged.Width)
                {
                    boundchanged ^= BoundChanged.Width;
                }
            }
            else if (e.Property == Properties_zm.Height_zm)
            {
                if (bounddata.Height != (float)e.NewValue)
                {
                    boundchanged |= BoundChanged.Height;
                    sizechanged_pm = true;
                }
                else if ((boundchanged & BoundChanged.Height) == BoundChanged.Height)
                {
                    boundchanged ^= BoundChanged.Height;
                }
            }
            else if (e.Property == Properties_zm.Location_zm)
            {
                // Location carries both coordinates, and each axis is flagged on its own. A move
                // along X alone sets Left and clears any stale Top flag.
                PointF po_pm = (PointF)e.NewValue;
                // The unbox needs a boxed PointF. An integer Point value throws
                // InvalidCastException.
                if (bounddata.X != po_pm.X)
                {
                    boundchanged |= BoundChanged.Left;
                }
                else if ((boundchanged & BoundChanged.Left) == BoundChanged.Left)
                {
                    boundchanged ^= BoundChanged.Left;
                }
                if (bounddata.Y != po_pm.Y)
                {
                    boundchanged |= BoundChanged.Top;
                }
                else if ((boundchanged & BoundChanged.Top) == BoundChanged.Top)
                {
                    boundchanged ^= BoundChanged.Top;
                }
            }
            else if (e.Property == Properties_zm.Size_zm)
            {
                // Size is handled like Location: each dimension is checked on its own, and either
                // one differing marks the bounds as resized.
                SizeF si_pm = (SizeF)e.NewValue;
                // The unbox needs a boxed SizeF. Both dimensions are checked even when the first
                // already differs. With stored bounds of 100 by 50 and a new size of 100 by 60,
                // this clears Width, sets Height and returns true.
                if (bounddata.Width != si_pm.Width)
                {
                    boundchanged |= BoundChanged.Width;
                    sizechanged_pm = true;
                }
                else if ((boundchanged & BoundChanged.Width) == BoundChanged.Width)
                {
                    boundchanged ^= BoundChanged.Width;
                }
                if (bounddata.Height != si_pm.Height)
                {
                    boundchanged |= BoundChanged.Height;
                    sizechanged_pm = true;
                }
                else if ((boundchanged & BoundChanged.Height) == BoundChanged.Height)
                {
                    boundchanged ^= BoundChanged.Height;
                }
            }
            return sizechanged_pm;
        }

        /// <summary>
        /// Always returns false, whatever the flags become.
        /// </summary>
        private static bool SetTextChanged_pm(ref TextChanged textchanged_pm, PropertyChangedArgs e, TextData textdata_pm)
        {
            // Only these five text properties are tracked. Anything else in a TextFormat event
            // leaves the flags as they are.
            if (e.Property == Properties_zm.TextFont_zm)
            {
                // Font does not overload !=, so this compares references. A separate Font instance
                // with the same family, size and style still sets the flag.
                if (textdata_pm.Font != (Font)e.NewValue)
                {
                    textchanged_pm |= TextChanged.Font;
                }
                else if ((textchanged_pm & TextChanged.Font) == TextChanged.Font)
                {
                    textchanged_pm ^= TextChanged.Font;
                }
            }
            else if (e.Property == Properties_zm.OutputFormat_zm)
            {
                // String != compares contents, so an equal string held in a different instance
                // does not set the flag. A null new value differs from any non-null stored text.
                if (textdata_pm.OutputFormat != (String)e.NewValue)
                {
                    textchanged_pm |= TextChanged.OutputFormat;
                }
                else if ((textchanged_pm & TextChanged.OutputFormat) == TextChanged.OutputFormat)
                {
                    textchanged_pm ^= TextChanged.OutputFormat;
                }
            }
            else if (e.Property == Properties_zm.TextAlign_zm)
            {
                // ContentAlignment is an enum, so this compares enum values.
                if (textdata_pm.TextAlign != (ContentAlignment)e.NewValue)
                {
                    textchanged_pm |= TextChanged.TextAlign;
                }
                else if ((textchanged_pm & TextChanged.TextAlign) == TextChanged.TextAlign)
                {
                    textchanged_pm ^= TextChanged.TextAlign;
                }

            }
            else if (e.Property == Properties_zm.WordWrap_zm)
            {
                // A null NewValue throws NullReferenceException on the unbox. It does not count as
                // false.
                if (textdata_pm.WordWrap != (Boolean)e.NewValue)
                {
                    textchanged_pm |= TextChanged.WordWrap;
                }
                else if ((textchanged_pm & TextChanged.WordWrap) == TextChanged.WordWrap)
                {
                    textchanged_pm ^= TextChanged.WordWrap;
                }

            }
            else if (e.Property == Properties_zm.RightToLeft_zm)
            {
                if (textdata_pm.RightToLeft != (Boolean)e.NewValue)
                {
                    textchanged_pm |= TextChanged.RightToLeft;
                }
                else if ((textchanged_pm & TextChanged.RightToLeft) == TextChanged.RightToLeft)
                {
                    textchanged_pm ^= TextChanged.RightToLeft;
                }

            }
            return false;
        }

        private static void SetColorChanged_pm(ref ColorChanged colorchanged_pm, PropertyChangedArgs e, ColorData colordata_pm)
        {
            if (e.Property == Properties_zm.BackColor_zm)
            {
                // Color equality compares more than ARGB. A named color and the same ARGB built
                // with Color.FromArgb are unequal, so choosing Color.Red while FromArgb(255, 0, 0)
                // is stored sets the flag.
                if (colordata_pm.BackColor != (Color)e.NewValue)
                {
                    colorchanged_pm |= ColorChanged.BackColor;
                }
                else if ((colorchanged_pm & ColorChanged.BackColor) == ColorChanged.BackColor)
                {
                    colorchanged_pm ^= ColorChanged.BackColor;
                }
            }
            else if (e.Property == Properties_zm.ForeColor_zm)
            {
                // ForeColor follows the same rule. When neither property matches, the flags are
                // left as they were.
                if (colordata_pm.ForeColor != (Color)e.NewValue)
                {
                    colorchanged_pm |= ColorChanged.ForeColor;
                }
                else if ((colorchanged_pm & ColorChanged.ForeColor) == ColorChanged.ForeColor)
                {
                    colorchanged_pm ^= ColorChanged.ForeColor;
                }
            }
        }

        private static void SetLineChanged_pm(ref LineChanged linechanged_pm, PropertyChangedArgs e, LineData linedata_pm)
        {
            if (e.Property == Properties_zm.LineStyle_zm)
            {
                if (linedata_pm.LineStyle != (LineStyle)e.NewValue)
                {
                    linechanged_pm |= LineChanged.LineStyle;
                }
                else if ((linechanged_pm & LineChanged.LineStyle) == LineChanged.LineStyle)
                {
                    linechanged_pm ^= LineChanged.LineStyle;
                }
            }
            else if (e.Property == Properties_zm.LineColor_zm)
            {
                // This uses the same Color equality as SetColorChanged_pm, so a named color and an
                // equal FromArgb value count as different.
                if (linedata_pm.LineColor != (Color)e.NewValue)
                {
                    linechanged_pm |= LineChanged.LineColor;
                }
                else if ((linechanged_pm & LineChanged.LineColor) == LineChanged.LineColor)
                {
                    linechanged_pm ^= LineChanged.LineColor;
                }
            }
            else if (e.Property == Properties_zm.LineWeight_zm)
            {
                // The weight needs a boxed float. A weight boxed as double throws
                // InvalidCastException and is not compared.
                if (linedata_pm.LineWeight != (float)e.NewValue)
                {
                    linechanged_pm |= LineChanged.LineWeight;
                }
                else if ((linechanged_pm & LineChanged.LineWeight) == LineChanged.LineWeight)
                {
                    linechanged_pm ^= LineChanged.LineWeight;
                }
            }
        }

        private static void SetLineBaseChanged_pm(ref LineBaseChanged linebasechanged_pm, PropertyChangedArgs e, LineBaseData linebasedata_pm)
        {
            // Each coordinate of the two end points has its own flag. Each event carries one
            // property, so moving one end point in both X and Y takes two events.
            if (e.Property == Properties_zm.X1_zm)
            {
                if (linebasedata_pm.X1 != (float)e.NewValue)
                {
                    linebasechanged_pm |= LineBaseChanged.X1;
                }
                else if ((linebasechanged_pm & LineBaseChanged.X1) == LineBaseChanged.X1)
                {
                    linebasechanged_pm ^= LineBaseChanged.X1;
                }
            }
            else if (e.Property == Properties_zm.Y1_zm)
            {
                if (linebasedata_pm.Y1 != (float)e.NewValue)
                {
                    linebasechanged_pm |= LineBaseChanged.Y1;
                }
                else if ((linebasechanged_pm & LineBaseChanged.Y1) == LineBaseChanged.Y1)
                {
                    linebasechanged_pm ^= LineBaseChanged.Y1;
                }
            }
            else if (e.Property == Properties_zm.X2_zm)
            {
                if (linebasedata_pm.X2 != (float)e.NewValue)
                {
                    linebasechanged_pm |= LineBaseChanged.X2;
                }
                else if ((linebasechanged_pm & LineBaseChanged.X2) == LineBaseChanged.X2)
                {
                    linebasechanged_pm ^= LineBaseChanged.X2;
                }
            }
            else if (e.Property == Properties_zm.Y2_zm)
            {
                if (linebasedata_pm.Y2 != (float)e.NewValue)
                {
                    linebasechanged_pm |= LineBaseChanged.Y2;
                }
                else if ((linebasechanged_pm & LineBaseChanged.Y2) == LineBaseChanged.Y2)
                {
                    linebasechanged_pm ^= LineBaseChanged.Y2;
                }
            }
        }

        private static void SetImageChanged_pm(ref ImageChanged imagechanged_pm, PropertyChangedArgs e, ImageData imagedata_pm)
        {
            if (e.Property == Properties_zm.BackColor_zm)
            {
                // BackColor here is compared with imagedata, not with colordata, so a picture's
                // back color keeps its own flag in ImageChanged.
                if (imagedata_pm.BackColor != (Color)e.NewValue)
                {
                    imagechanged_pm |= ImageChanged.BackColor;
                }
                else if ((imagechanged_pm & ImageChanged.BackColor) == ImageChanged.BackColor)
                {
                    imagechanged_pm ^= ImageChanged.BackColor;
                }

            }
            else if (e.Property == Properties_zm.PictureAlignment_zm)
            {
                if (imagedata_pm.PictureAlignment != (PictureAlignment)e.NewValue)
                {
                    imagechanged_pm |= ImageChanged.PictureAlignment;
                }
                else if ((imagechanged_pm & ImageChanged.PictureAlignment) == ImageChanged.PictureAlignment)
                {
                    imagechanged_pm ^= ImageChanged.PictureAlignment;
                }
            }
            else if (e.Property == Properties_zm.SizeMode_zm)
            {
                // SizeMode and PictureAlignment have separate bits, so changing both leaves both
                // bits set until each returns to its stored value.
                if (imagedata_pm.SizeMode != (SizeMode)e.NewValue)
                {
                    imagechanged_pm |= ImageChanged.SizeMode;
                }
                else if ((imagechanged_pm & ImageChanged.SizeMode) == ImageChanged.SizeMode)
                {
                    imagechanged_pm ^= ImageChanged.SizeMode;
                }
            }
        }

        private static void SetShapeChanged_pm(ref ShapeChanged shapechanged_pm, PropertyChangedArgs e, ShapeData shapedata_pm)
        {
            // The three outline settings are compared with shapedata in the same way as
            // SetLineChanged_pm, but they write ShapeChanged bits.
            if (e.Property == Properties_zm.LineStyle_zm)
            {
                if (shapedata_pm.LineStyle != (LineStyle)e.NewValue)
                {
                    shapechanged_pm |= ShapeChanged.LineStyle;
                }
                else if ((shapechanged_pm & ShapeChanged.LineStyle) == ShapeChanged.LineStyle)
                {
                    shapechanged_pm ^= ShapeChanged.LineStyle;
                }
            }
            else if (e.Property == Properties_zm.LineColor_zm)
            {
                if (shapedata_pm.LineColor != (Color)e.NewValue)
                {
                    shapechanged_pm |= ShapeChanged.LineColor;
                }
                else if ((shapechanged_pm & ShapeChanged.LineColor) == ShapeChanged.LineColor)
                {
                    shapechanged_pm ^= ShapeChanged.LineColor;
                }
            }
            else if (e.Property == Properties_zm.LineWeight_zm)
            {
                if (shapedata_pm.LineWeight != (float)e.NewValue)
                {
                    shapechanged_pm |= ShapeChanged.LineWeight;
                }
                else if ((shapechanged_pm & ShapeChanged.LineWeight) == ShapeChanged.LineWeight)
                {
                    shapechanged_pm ^= ShapeChanged.LineWeight;
                }
            }
            else if (e.Property == Properties_zm.ShapeStyle_zm)
            {
                // ShapeStyle is the one setting in this group that the line setter does not have.
                if (shapedata_pm.ShapeStyle != (ShapeStyle)e.NewValue)
                {
                    shapechanged_pm |= ShapeChanged.ShapeStyle;
                }
                else if ((shapechanged_pm & ShapeChanged.ShapeStyle) == ShapeChanged.ShapeStyle)
                {
                    shapechanged_pm ^= ShapeChanged.ShapeStyle;
                }
            }
        }

        private static void SetCrossSectionChanged_pm(ref CrossSectionChanged csChanged_pm, PropertyChangedArgs e, CrossSectionData csData_pm)
        {
            // These are the same three outline settings as for a shape. There is no style branch,
            // so any other property leaves the flags unchanged.
            if (e.Property == Properties_zm.LineStyle_zm)
            {
                if (csData_pm.LineStyle != (LineStyle)e.NewValue)
                {
                    csChanged_pm |= CrossSectionChanged.LineStyle;
                }
                else if ((csChanged_pm & CrossSectionChanged.LineStyle) == CrossSectionChanged.LineStyle)
                {
                    csChanged_pm ^= CrossSectionChanged.LineStyle;
                }
            }
            else if (e.Property == Properties_zm.LineColor_zm)
            {
                if (csData_pm.LineColor != (Color)e.NewValue)
                {
                    csChanged_pm |= CrossSectionChanged.LineColor;
                }
                else if ((csChanged_pm & CrossSectionChanged.LineColor) == CrossSectionChanged.LineColor)
                {
                    csChanged_pm ^= CrossSectionChanged.LineColor;
                }
            }
            else if (e.Property == Properties_zm.LineWeight_zm)
            {
                if (csData_pm.LineWeight != (float)e.NewValue)
                {
                    csChanged_pm |= CrossSectionChanged.LineWeight;
                }
                else if ((csChanged_pm & CrossSectionChanged.LineWeight) == CrossSectionChanged.LineWeight)
                {
                    csChanged_pm ^= CrossSectionChanged.LineWeight;
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one takes no event. It compares the stored check and
        /// string rectangles with the rectangles the check box holds now, so it can be called after
        /// any change that may move them.
        /// </summary>
        private static void SetCheckLayoutChanged_pm(ref CheckChanged checkchanged_pm, CheckData checkdata_pm, RectangleF checkbound_pm, RectangleF stringbound_pm)
        {
            // RectangleF equality compares all four float components exactly.
            if (checkdata_pm.CheckBound != checkbound_pm)
            {
                checkchanged_pm |= CheckChanged.CheckBound;
            }
            else if ((checkchanged_pm & CheckChanged.CheckBound) == CheckChanged.CheckBound)
            {
                checkchanged_pm ^= CheckChanged.CheckBound;
            }

            // The string rectangle is checked separately. A layout change that moves only the text
            // area sets StringBound and clears a CheckBound bit left set from earlier.
            if (checkdata_pm.StringBound != stringbound_pm)
            {
                checkchanged_pm |= CheckChanged.StringBound;
            }
            else if ((checkchanged_pm & CheckChanged.StringBound) == CheckChanged.StringBound)
            {
                checkchanged_pm ^= CheckChanged.StringBound;
            }
        }

        /// <summary>
        /// Only the Text property is handled. Any other property in a Check event leaves the Text
        /// flag unchanged.
        /// </summary>
        private static void SetCheckTextChanged_pm(ref CheckChanged checkchanged_pm, PropertyChangedArgs e, CheckData checkdata_pm)
        {
            if (e.Property == Properties_zm.Text_zm)
            {
                // Only this setter writes the Text bit, so layout refreshes in
                // SetCheckLayoutChanged_pm cannot clear it.
                if (checkdata_pm.Text != (String)e.NewValue)
                {
                    checkchanged_pm |= CheckChanged.Text;
                }
                else if ((checkchanged_pm & CheckChanged.Text) == CheckChanged.Text)
                {
                    checkchanged_pm ^= CheckChanged.Text;
                }
            }
        }

        private static void SetBarBaseChanged_pm(ref BarBaseChanged barBaseChanged_pm, PropertyChangedArgs e, BarBaseData barBaseData_pm)
        {
            // There are six barcode base settings, each with its own bit. AutoSize compares
            // Boolean values and the two DPI values compare floats; the rest compare enum values.
            if (e.Property == Properties_zm.AutoSize_zm)
            {
                if (barBaseData_pm.AutoSize != (Boolean)e.NewValue)
                {
                    barBaseChanged_pm |= BarBaseChanged.AutoSize;
                }
                else if ((barBaseChanged_pm & BarBaseChanged.AutoSize) == BarBaseChanged.AutoSize)
                {
                    barBaseChanged_pm ^= BarBaseChanged.AutoSize;
                }
            }
            else if (e.Property == Properties_zm.BarcodeType_zm)
            {
                if (barBaseData_pm.BarcodeType != (DataReports.Barcodes.BarCodeType)e.NewValue)
                {
                    barBaseChanged_pm |= BarBaseChanged.BarcodeType;
                }
                else if ((barBaseChanged_pm & BarBaseChanged.BarcodeType) == BarBaseChanged.BarcodeType)
                {
                    barBaseChanged_pm ^= BarBaseChanged.BarcodeType;
                }
            }
            else if (e.Property == Properties_zm.Orientation_zm)
            {
                // Orientation is compared as an enum from the Barcodes namespace, so NewValue must
                // hold that enum.
                if (barBaseData_pm.Orientation != (DataReports.Barcodes.Orientation)e.NewValue)
                {
                    barBaseChanged_pm |= BarBaseChanged.Orientation;
                }
                else if ((barBaseChanged_pm & BarBaseChanged.Orientation) == BarBaseChanged.Orientation)
                {
                    barBaseChanged_pm ^= BarBaseChanged.Orientation;
                }
            }
            else if (e.Property == Properties_zm.Unit_zm)
            {
                // GraphicsUnit is the System.Drawing enum, and NewValue must hold a value of that
                // type.
                if (barBaseData_pm.Unit != (GraphicsUnit)e.NewValue)
                {
                    barBaseChanged_pm |= BarBaseChanged.Unit;
                }
                else if ((barBaseChanged_pm & BarBaseChanged.Unit) == BarBaseChanged.Unit)
                {
                    barBaseChanged_pm ^= BarBaseChanged.Unit;
                }
            }
            else if (e.Property == Properties_zm.DpiX_zm)
            {
                // DpiX and DpiY are separate flags, so changing the resolution on both axes takes
                // two events and sets two bits.
                if (barBaseData_pm.DpiX != (float)e.NewValue)
                {
                    barBaseChanged_pm |= BarBaseChanged.DpiX;
                }
                else if ((barBaseChanged_pm & BarBaseChanged.DpiX) == BarBaseChanged.DpiX)
                {
                    barBaseChanged_pm ^= BarBaseChanged.DpiX;
                }
            }
            else if (e.Property == Properties_zm.DpiY_zm)
            {
                if (barBaseData_pm.DpiY != (float)e.NewValue)
                {
                    barBaseChanged_pm |= BarBaseChanged.DpiY;
                }
                else if ((barBaseChanged_pm & BarBaseChanged.DpiY) == BarBaseChanged.DpiY)
                {
                    barBaseChanged_pm ^= BarBaseChanged.DpiY;
                }
            }
        }

        private static void SetBarCapChanged_pm(ref BarCapChanged barCapChanged_pm, PropertyChangedArgs e, BarCapData barCapData_pm)
        {
            // CaptionAlignment uses the same TextAlignment type as CodeTextAlignment in the text
            // group, but it has a separate flag in BarCapChanged.
            if (e.Property == Properties_zm.CaptionAlignment_zm)
            {
                if (barCapData_pm.CaptionAlignment != (DataReports.Barcodes.TextAlignment)e.NewValue)
                {
                    barCapChanged_pm |= BarCapChanged.CaptionAlignment;
                }
                else if ((barCapChanged_pm & BarCapChanged.CaptionAlignment) == BarCapChanged.CaptionAlignment)
                {
                    barCapChanged_pm ^= BarCapChanged.CaptionAlignment;
                }
            }
            else if (e.Property == Properties_zm.CaptionFont_zm)
            {
                // This is the same reference comparison as for the text font: a new Font object
                // always counts as changed.
                if (barCapData_pm.CaptionFont != (Font)e.NewValue)
                {
                    barCapChanged_pm |= BarCapChanged.CaptionFont;
                }
                else if ((barCapChanged_pm & BarCapChanged.CaptionFont) == BarCapChanged.CaptionFont)
                {
                    barCapChanged_pm ^= BarCapChanged.CaptionFont;
                }
            }
            else if (e.Property == Properties_zm.CaptionSpace_zm)
            {
                // CaptionSpace is an exact float comparison, like the bounds, so a value boxed as
                // double throws InvalidCastException.
                if (barCapData_pm.CaptionSpace != (float)e.NewValue)
                {
                    barCapChanged_pm |= BarCapChanged.CaptionSpace;
                }
                else if ((barCapChanged_pm & BarCapChanged.CaptionSpace) == BarCapChanged.CaptionSpace)
                {
                    barCapChanged_pm ^= BarCapChanged.CaptionSpace;
                }
            }
            else if (e.Property == Properties_zm.CaptionType_zm)
            {
                // CaptionType is compared as an enum value.
                if (barCapData_pm.CaptionType != (DataReports.Barcodes.CaptionType)e.NewValue)
                {
                    barCapChanged_pm |= BarCapChanged.CaptionType;
                }
                else if ((barCapChanged_pm & BarCapChanged.CaptionType) == BarCapChanged.CaptionType)
                {
                    barCapChanged_pm ^= BarCapChanged.CaptionType;
                }
            }
        }

        private static void SetBarChanged_pm(ref BarChanged barChanged_pm, PropertyChangedArgs e, BarData barData_pm)
        {
            // Eight settings share one flags value, and each event updates at most one of their
            // bits.
            if (e.Property == Properties_zm.BarHeight_zm)
            {
                if (barData_pm.BarHeight != (float)e.NewValue)
                {
                    barChanged_pm |= BarChanged.BarHeight;
                }
                else if ((barChanged_pm & BarChanged.BarHeight) == BarChanged.BarHeight)
                {
                    barChanged_pm ^= BarChanged.BarHeight;
                }
            }
            else if (e.Property == Properties_zm.Code11CheckSumType_zm)
            {
                if (barData_pm.Code11CheckSumType != (DataReports.Barcodes.Code11CheckSum)e.NewValue)
                {
                    barChanged_pm |= BarChanged.Code11CheckSumType;
                }
                else if ((barChanged_pm & BarChanged.Code11CheckSumType) == BarChanged.Code11CheckSumType)
                {
                    barChanged_pm ^= BarChanged.Code11CheckSumType;
                }
            }
            else if (e.Property == Properties_zm.EnableCheckSum_zm)
            {
                if (barData_pm.EnableCheckSum != (Boolean)e.NewValue)
                {
                    barChanged_pm |= BarChanged.EnableCheckSum;
                }
                else if ((barChanged_pm & BarChanged.EnableCheckSum) == BarChanged.EnableCheckSum)
                {
                    barChanged_pm ^= BarChanged.EnableCheckSum;
                }
            }
            else if (e.Property == Properties_zm.FNC1Substitute_zm)
            {
                // FNC1Substitute is compared by string contents, so an equal string in a new
                // instance leaves the flag clear.
                if (barData_pm.FNC1Substitute != (String)e.NewValue)
                {
                    barChanged_pm |= BarChanged.FNC1Substitute;
                }
                else if ((barChanged_pm & BarChanged.FNC1Substitute) == BarChanged.FNC1Substitute)
                {
                    barChanged_pm ^= BarChanged.FNC1Substitute;
                }
            }
            else if (e.Property == Properties_zm.Module_zm)
            {
                // Module and WideNarrowRatio are exact float comparisons, and a value boxed as
                // double throws InvalidCastException.
                if (barData_pm.Module != (float)e.NewValue)
                {
                    barChanged_pm |= BarChanged.Module;
                }
                else if ((barChanged_pm & BarChanged.Module) == BarChanged.Module)
                {
                    barChanged_pm ^= BarChanged.Module;
                }
            }
            else if (e.Property == Properties_zm.MSICheckSumType_zm)
            {
                if (barData_pm.MSICheckSumType != (DataReports.Barcodes.MSICheckSum)e.NewValue)
                {
                    barChanged_pm |= BarChanged.MSICheckSumType;
                }
                else if ((barChanged_pm & BarChanged.MSICheckSumType) == BarChanged.MSICheckSumType)
                {
                    barChanged_pm ^= BarChanged.MSICheckSumType;
                }
            }
            else if (e.Property == Properties_zm.StartStopPair_zm)
            {
                if (barData_pm.StartStopPair != (DataReports.Barcodes.CodaBarStartStopPair)e.NewValue)
                {
                    barChanged_pm |= BarChanged.StartStopPair;
                }
                else if ((barChanged_pm & BarChanged.StartStopPair) == BarChanged.StartStopPair)
                {
                    barChanged_pm ^= BarChanged.StartStopPair;
                }
            }
            else if (e.Property == Properties_zm.WideNarrowRatio_zm)
            {
                if (barData_pm.WideNarrowRatio != (float)e.NewValue)
                {
                    barChanged_pm |= BarChanged.WideNarrowRatio;
                }
                else if ((barChanged_pm & BarChanged.WideNarrowRatio) == BarChanged.WideNarrowRatio)
                {
                    barChanged_pm ^= BarChanged.WideNarrowRatio;
                }
            }
        }

        private static void SetBarTextChanged_pm(ref BarTextChanged barTextChanged_pm, PropertyChangedArgs e, BarTextData barTextData_pm)
        {
            // Each of the five code-text settings has its own bit, and any other property leaves
            // the group unchanged.
            if (e.Property == Properties_zm.CodeTextAlignment_zm)
            {
                if (barTextData_pm.CodeTextAlignment != (DataReports.Barcodes.TextAlignment)e.NewValue)
                {
                    barTextChanged_pm |= BarTextChanged.CodeTextAlignment;
                }
                else if ((barTextChanged_pm & BarTextChanged.CodeTextAlignment) == BarTextChanged.CodeTextAlignment)
                {
                    barTextChanged_pm ^= BarTextChanged.CodeTextAlignment;
                }
            }
            else if (e.Property == Properties_zm.CodeTextAsSymbol_zm)
            {
                if (barTextData_pm.CodeTextAsSymbol != (Boolean)e.NewValue)
                {
                    barTextChanged_pm |= BarTextChanged.CodeTextAsSymbol;
                }
                else if ((barTextChanged_pm & BarTextChanged.CodeTextAsSymbol) == BarTextChanged.CodeTextAsSymbol)
                {
                    barTextChanged_pm ^= BarTextChanged.CodeTextAsSymbol;
                }
            }
            else if (e.Property == Properties_zm.CodeTextFont_zm)
            {
                // Reference comparison again, so a new Font instance sets the flag even when its
                // settings match.
                if (barTextData_pm.CodeTextFont != (Font)e.NewValue)
                {
                    barTextChanged_pm |= BarTextChanged.CodeTextFont;
                }
                else if ((barTextChanged_pm & BarTextChanged.CodeTextFont) == BarTextChanged.CodeTextFont)
                {
                    barTextChanged_pm ^= BarTextChanged.CodeTextFont;
                }
            }
            else if (e.Property == Properties_zm.CodeTextSpace_zm)
            {
                // CodeTextSpace needs a boxed float and is compared exactly.
                if (barTextData_pm.CodeTextSpace != (float)e.NewValue)
                {
                    barTextChanged_pm |= BarTextChanged.CodeTextSpace;
                }
                else if ((barTextChanged_pm & BarTextChanged.CodeTextSpace) == BarTextChanged.CodeTextSpace)
                {
                    barTextChanged_pm ^= BarTextChanged.CodeTextSpace;
                }
            }
            else if (e.Property == Properties_zm.CodeTextVisible_zm)
            {
                if (barTextData_pm.CodeTextVisible != (Boolean)e.NewValue)
                {
                    barTextChanged_pm |= BarTextChanged.CodeTextVisible;
                }
                else if ((barTextChanged_pm & BarTextChanged.CodeTextVisible) == BarTextChanged.CodeTextVisible)
                {
                    barTextChanged_pm ^= BarTextChanged.CodeTextVisible;
                }
            }
        }

        private static void SetBarUPCChanged_pm(ref BarUPCChanged barUPCChanged_pm, PropertyChangedArgs e, BarUPCData barUPCData_pm)
        {
            if (e.Property == Properties_zm.UPC_zm)
            {
                // UPC, UPCText and UPCLeftPad have separate bits, so a new supplement text does
                // not mark the UPC setting as changed.
                if (barUPCData_pm.UPC != (DataReports.Barcodes.UPCSupplement)e.NewValue)
                {
                    barUPCChanged_pm |= BarUPCChanged.UPC;
                }
                else if ((barUPCChanged_pm & BarUPCChanged.UPC) == BarUPCChanged.UPC)
                {
                    barUPCChanged_pm ^= BarUPCChanged.UPC;
                }
            }
            else if (e.Property == Properties_zm.UPCText_zm)
            {
                // UPCText is compared by contents, so the same text in a new string instance
                // leaves the flag clear.
                if (barUPCData_pm.UPCText != (String)e.NewValue)
                {
                    barUPCChanged_pm |= BarUPCChanged.UPCText;
                }
                else if ((barUPCChanged_pm & BarUPCChanged.UPCText) == BarUPCChanged.UPCText)
                {
                    barUPCChanged_pm ^= BarUPCChanged.UPCText;
                }
            }
            else if (e.Property == Properties_zm.UPCLeftPad_zm)
            {
                // UPCLeftPad is an exact float comparison.
                if (barUPCData_pm.UPCLeftPad != (float)e.NewValue)
                {
                    barUPCChanged_pm |= BarUPCChanged.UPCLeftPad;
                }
                else if ((barUPCChanged_pm & BarUPCChanged.UPCLeftPad) == BarUPCChanged.UPCLeftPad)
                {
                    barUPCChanged_pm ^= BarUPCChanged.UPCLeftPad;
                }
            }
        }

        /// <summary>
        /// These are the barcode's margins. Properties_zm.Top_zm and Left_zm are shared with the
        /// bounds setter, and the event's change type decides which of the two setters receives
        /// them.
        /// </summary>
        private static void SetMarginChanged_pm(ref MarginChanged marginChanged_pm, PropertyChangedArgs e, MarginData marginData_pm)
        {
            // Here Top is a margin value compared with marginData.Top. The same
            // Properties_zm.Top_zm id in a Bound event is compared with bounddata.Y instead.
            if (e.Property == Properties_zm.Top_zm)
            {
                if (marginData_pm.Top != (float)e.NewValue)
                {
                    marginChanged_pm |= MarginChanged.Top;
                }
                else if ((marginChanged_pm & MarginChanged.Top) == MarginChanged.Top)
                {
                    marginChanged_pm ^= MarginChanged.Top;
                }
            }
            else if (e.Property == Properties_zm.Bottom_zm)
            {
                // Bottom and Right exist only in this group. The bounds setter has no branch for
                // them.
                if (marginData_pm.Bottom != (float)e.NewValue)
                {
                    marginChanged_pm |= MarginChanged.Bottom;
                }
                else if ((marginChanged_pm & MarginChanged.Bottom) == MarginChanged.Bottom)
                {
                    marginChanged_pm ^= MarginChanged.Bottom;
                }
            }
            else if (e.Property == Properties_zm.Right_zm)
            {
                if (marginData_pm.Right != (float)e.NewValue)
                {
                    marginChanged_pm |= MarginChanged.Right;
                }
                else if ((marginChanged_pm & MarginChanged.Right) == MarginChanged.Right)
                {
                    marginChanged_pm ^= MarginChanged.Right;
                }
            }
            else if (e.Property == Properties_zm.Left_zm)
            {
                if (marginData_pm.Left != (float)e.NewValue)
                {
                    marginChanged_pm |= MarginChanged.Left;
                }
                else if ((marginChanged_pm & MarginChanged.Left) == MarginChanged.Left)
                {
                    marginChanged_pm ^= MarginChanged.Left;
                }
            }
        }
    }
}
