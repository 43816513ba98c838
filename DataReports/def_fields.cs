/*
 * Builds, copies and draws page fields for charts and cross-section shapes, and defines helper
 * records used by other page fields. A design-time control is wrapped once in a template field
 * whose Info points back to it. GetNew then makes a field for each use from that template,
 * refreshing data only when the PropertiesChanged flags say so. Clone copies a field and marks it
 * as a clone, and Render draws it into a bound on a Graphics. TextLine records a slice of a string
 * with a height, the SplitInfo classes snapshot a parent's size, and RichTextInfo finds the fields
 * a rich text refers to and resizes a rich text field to its measured content.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;

namespace DataReports
{
    class ChartField:PageField
    {
        internal ChartInfo Info;
        internal Image ChartImage;

        internal ChartField(){}

        /// <summary>
        /// Makes the template field: it captures the chart's current image and creates a ChartInfo
        /// that points back to this field.
        /// </summary>
        internal ChartField(ref obtaDexControl c):base(ref c)
        {
            obtaDexChart e = (obtaDexChart) c;
            ChartImage = e.ChartImage;
            Info = new ChartInfo(ref e);
            Info.template = this;
        }

        internal static ChartField GetNew(ref mainPageField mPField, int colIdx_pm)
        {
            ChartField t = mPField.chartField;
            PropertiesChanged pc = mPField.propertieschanged;
            obtaDexChart chart_pm = t.Info.Chart;
            //recalculate chart image without any effect on page objects
            if(!t.Info.IsUpdated)
            {
                t.Info.IsUpdated = true;
                // A chart that already has an image is not redrawn. IsUpdated is set before this
                // check, so each shared Info triggers at most one redraw.
                if(chart_pm.ChartImage == null)
                    chart_pm.UpdateChart();
            }

            ChartField cf = new ChartField();
            cf.colIdx = colIdx_pm;
            cf.control = t.control;
            cf.visible = chart_pm.Visible;
            cf.border = chart_pm.Border;
            cf.ChartImage = chart_pm.ChartImage;
            cf.Info = t.Info;
            // A nonzero Bound flag takes the bounds from the chart's current position and size.
            // Otherwise, a column index above 0 uses that column's bounds when the column table
            // exists, and column 0 always uses the template's bounds.
            if(pc.Bound != 0)
            {
                cf.bounddata = new BoundData(chart_pm.Left,      
                    chart_pm.Top, 
                    chart_pm.Width, 
                    chart_pm.Height,
                    true);
            }
            else
            {
                cf.bounddata = colIdx_pm > 0 && mPField.colBoundData != null ?
                    mPField.colBoundData[colIdx_pm]: t.bounddata;
            }

            return cf;
        }

        internal static ChartField
            Clone(ref ChartField chartField_pm)
        {
            // Bounds go through BoundData.Clone, while Info, image and SplitInfo are carried over
            // as they are; IsClone marks the result.
            ChartField nField = new ChartField();

            nField.colIdx = chartField_pm.colIdx;
            nField.control = chartField_pm.control;
            nField.bounddata = BoundData.Clone(ref chartField_pm.bounddata);
            nField.visible = chartField_pm.visible;
            nField.border = chartField_pm.border;
            nField.IsClone = true;
            nField.Info = chartField_pm.Info;
            nField.ChartImage = chartField_pm.ChartImage;
            nField.SplitInfo = chartField_pm.SplitInfo;
            return nField;
        }

        internal static void Render(System.Drawing.Graphics g, ChartField chartField_pm, RectangleF bound_pm)
        {
            if(chartField_pm.ChartImage != null)
            {
                // The previous clip is saved and restored afterward, so narrowing to bound_pm
                // affects only this image. An image larger than the bound is cut at its edges
                // rather than scaled.
                Region clip = g.Clip;
                g.Clip = new Region(bound_pm);
                g.DrawImage(chartField_pm.ChartImage,bound_pm.X,bound_pm.Y);
                g.Clip = clip;
            }

            // The border is drawn after the image so it lies on top, and it is drawn even when
            // there is no image.
            if(chartField_pm.border != null)
            {
                chartField_pm.border.Render(g,bound_pm);
            }
        }
    }

    class CrossSectionField:PageField
    {
        internal CrossSectionData crossSectionData;
        internal CrossSectionInfo Info;

        internal CrossSectionField(){}

        /// <summary>
        /// Snapshots the control's colors and line settings into CrossSectionData and creates the
        /// Info that links back to this template.
        /// </summary>
        internal CrossSectionField(ref obtaDexControl c):base(ref c)
        {
            CrossSectionControl e = c as CrossSectionControl;
            crossSectionData = new CrossSectionData(ref e);
            Info = new CrossSectionInfo(ref e);
            Info.template = this;
        }

        internal static CrossSectionField GetNew(ref mainPageField mPField)
        {
            CrossSectionField t = mPField.crossSectionField;
            PropertiesChanged pc = mPField.propertieschanged;
            CrossSectionControl c = t.Info.CrossSectionControl;

            CrossSectionField nField = new CrossSectionField();
            nField.control = t.control;
            nField.visible = c.Visible;
            nField.bounddata = t.bounddata;
            nField.Info = t.Info;

            // A nonzero CrossSection flag takes a fresh snapshot of the control's current
            // settings; otherwise the template's snapshot is reused.
            if(pc.CrossSection != 0)
                nField.crossSectionData = new CrossSectionData(ref c);
            else
                nField.crossSectionData = t.crossSectionData;

            return nField;
        }

        internal static CrossSectionField
            Clone(ref CrossSectionField csbField_pm)
        {
            CrossSectionField nField = new CrossSectionField();
            nField.control = csbField_pm.control;
            nField.bounddata = BoundData.Clone(ref csbField_pm.bounddata);
            nField.crossSectionData = csbField_pm.crossSectionData;
            // Visibility and border are read from the control, not from the field being cloned.
            nField.visible = csbField_pm.control.Visible;
            nField.border = csbField_pm.control.Border;
            nField.Info = csbField_pm.Info;
            nField.SplitInfo = csbField_pm.SplitInfo;
            nField.IsClone = true;
            return nField;
        }

        internal static void Render(System.Drawing.Graphics g, CrossSectionField crossSectionField_pm, RectangleF bound_pm)
        {
            CrossSectionData csData = crossSectionField_pm.crossSectionData;

            // Draws only from the stored snapshot and the Info's Vertex, so changes to the control
            // appear only after GetNew takes a new snapshot.
            obtaDexGraphics_zm.RenderCrossSectionControl_zm(
                ref g,
                crossSectionField_pm.Type,
                bound_pm,
                csData.BackColor,
                csData.LineColor,
                csData.LineStyle,
                csData.LineWeight,
                crossSectionField_pm.Info.Vertex);
        }
    }

    /// <summary>
    /// Describes one line as the Length characters of Data starting at StartIndex, without copying
    /// them out. IsNewLine is always false for this type.
    /// </summary>
    class TextLine : TextLineBase
    {
        private int _startIndex_pm;
        private int _length_pm;
        private string _data_pm;

        /// <summary>
        /// Creates a line with zero height, no data and a zero-length range.
        /// </summary>
        internal TextLine():base(0.0f)
        {
        }

        internal TextLine(ref string data_pm, 
            int startIndex_pm, 
            int length_pm, 
            float height_pm):base(height_pm)
        {
            _data_pm = data_pm;
            _startIndex_pm = startIndex_pm;
            _length_pm = length_pm;
        }

        internal override int StartIndex{get{return _startIndex_pm;}}

        internal override int Length{get{return _length_pm;}}

        internal override string Data{get{return _data_pm;}}

        internal override bool IsNewLine{get{return false;}}
    }

    /// <summary>
    /// Fixes a line's height at construction; subclasses supply the text slice and say whether the
    /// line is a line break.
    /// </summary>
    abstract class TextLineBase
    {
        private float _height_pm;

        internal TextLineBase(float height_pm)
        {
            _height_pm = height_pm;
        }

        internal abstract int StartIndex{get;}

        internal abstract int Length{get;}

        internal abstract string Data{get;}

        internal float Height{get{return _height_pm;}}

        internal abstract bool IsNewLine{get;}
    }

    class CrossSectionData
    {
        internal System.Drawing.Color BackColor;
        internal System.Drawing.Color LineColor;
        internal LineStyle LineStyle;
        internal float LineWeight;

        internal CrossSectionData(ref CrossSectionControl e)
        {
            BackColor = e.BackColor;
            LineColor = e.LineColor;
            LineStyle = e.LineStyle;
            LineWeight = e.LineWeight;
        }

        /// <summary>
        /// The same reference counts as equal immediately. Otherwise colors, line style and weight
        /// are compared, with the weight compared as an exact float.
        /// </summary>
        internal static bool IsEqual(CrossSectionData obj1, CrossSectionData obj2)
        {
            if(obj1 == obj2)
                return true;

            if(obj1.BackColor == obj2.BackColor &&
                obj1.LineColor == obj2.LineColor &&
                obj1.LineColor == obj2.LineColor &&
                obj1.LineStyle == obj2.LineStyle &&
                obj1.LineWeight == obj2.LineWeight)
                return true;

            return false;
        }
    }

    class SplitInfoPR
    {
        internal float Height;
        internal PageRow Parent;

        /// <summary>
        /// Stores the height at the moment of the call; later changes to the row's height are not
        /// reflected here.
        /// </summary>
        internal void UpdateParent(ref PageRow pagerow_pm)
        {
            Parent = pagerow_pm;
            Height = pagerow_pm.Height;
        }
    }

    class SplitInfoPF
    {
        internal float Y;
        internal float Height;
        internal PageField Parent;

        /// <summary>
        /// Copies Y and Height at the moment of the call, so later moves or resizes of the parent
        /// field are not reflected.
        /// </summary>
        internal void UpdateParent(ref PageField pageField_pm)
        {
            Parent = pageField_pm;
            Y = pageField_pm.Y;
            Height = pageField_pm.Height;
        }
    }

    class LabelInfo
    {
        internal obtaDexField Field;
        internal obtaDexLabel Label;
        internal LabelField template;

        internal LabelInfo(ref obtaDexLabel label_pm)
        {
            Label = label_pm;
        }
    }

    class LineInfo
    {
        internal obtaDexLine Line;
        internal LineField template;

        internal LineInfo(ref obtaDexLine line_pm)
        {
            Line = line_pm;
        }
    }

    class PictureInfo
    {
        internal obtaDexField Field;
        internal obtaDexPicture Picture;
        internal PictureField template;

        internal PictureInfo(ref obtaDexPicture Pic_pm)
        {
            Picture = Pic_pm;
        }
    }

    class RichTextInfo
    {
        internal obtaDexField Field;
        internal obtaDexRichText RichText;
        internal obtaDexField[] Fields;
        internal RichTextField template;

        internal RichTextInfo(ref obtaDexRichText richtext_pm)
        {
            RichText = richtext_pm;
        }

        internal RichTextInfo(ref obtaDexRichText richtext_pm,
            ref FieldsCollection fields_pm)
        {
            RichText = richtext_pm;
            SetFields_pm(ref fields_pm);
        }

        /// <summary>
        /// Fields stays null unless the rich text is data bound, has RTF, and contains at least one
        /// placeholder. For example, a field named Total is found through the text "[!Total]".
        /// Matches keep the order of fields_pm.
        /// </summary>
        private void SetFields_pm(ref FieldsCollection fields_pm)
        {
            ArrayList FieldList_pm = new ArrayList();

            if(RichText.DataBound && !Helper.IsNullString(RichText.RTF))
            {
                foreach(obtaDexField f_pm in fields_pm)
                {
                    string x_pm = string.Format("[!{0}]",f_pm.Name);
                    if(RichText.Find(x_pm,RichTextBoxFinds.None) != -1)
                    {
                        FieldList_pm.Add(f_pm);
                    }
                }

                if(FieldList_pm.Count > 0)
                {
                    Fields = new obtaDexField[FieldList_pm.Count];
                    FieldList_pm.CopyTo(Fields);
                }
            }
        }

        /// <summary>
        /// Resizes the field's bound height to its measured content and returns the bound's bottom
        /// edge. Measuring happens only when there is RTF and CanGrow or CanShrink is set. A
        /// positive result shrinks the height under CanShrink or grows it under CanGrow. Example: Y
        /// 10, height 20, measuring 35 with CanGrow becomes 35 and returns 45; measuring 12 without
        /// CanShrink stays 20 and returns 30.
        /// </summary>
        internal static float sizeField(ref RichTextField richField_pm,
            ref BoundData obound_pm)
        {
            if(!Helper.IsNullString(richField_pm.RTF))
            {
                BoundData bd_pm =  richField_pm.bounddata;
                obtaDexRichText e = richField_pm.Info.RichText;
                if(e.CanGrow || e.CanShrink)
                {
                    obtaDexGraphics_zm.GetGraphics_zm();
                    // A temporary RichTextBox is filled with the RTF and the field values,
                    // measured at the bound width, and disposed right after.
                    RichTextBox rtb_pm = RichTextField.GetRichTextBox();
                    rtb_pm.Rtf = richField_pm.RTF;
                    RichTextField.SetFieldValues_pm((obtaDexGraphics_zm.RichTextBox_zm)rtb_pm, richField_pm);
                    float height_pm = obtaDexGraphics_zm.MeasureRTF_zm(null, rtb_pm.Handle, rtb_pm.TextLength,
                        bd_pm.Width,
                        bd_pm.Height);
                    rtb_pm.Dispose();
                    
                    if(height_pm > 0.0)
                    {
                        if(height_pm < richField_pm.bounddata.Height)
                        {
                            if(e.CanShrink)
                                BoundData.SetHeight(
                                    ref richField_pm.bounddata,height_pm);
                        }
                        else if(e.CanGrow)
                        {
                            BoundData.SetHeight(
                                ref richField_pm.bounddata,height_pm);
                        }
                    }
                }
            }
            return richField_pm.bounddata.Y + richField_pm.bounddata.Height;
        }
    }

    class ShapeInfo
    {
        internal obtaDexShape Shape;
        internal ShapeField template;

        internal ShapeInfo(ref obtaDexShape s)
        {
            Shape = s;
        }
    }
}
