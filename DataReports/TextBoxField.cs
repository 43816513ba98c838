/*
 * Represents a text box on a report page. GetNew makes one per record from the template, taking
 * the control's current Value and sharing text, color and bound settings unless they were flagged
 * as changed. TextLines can hold lines already broken for the box. Render draws those lines when
 * there are any; otherwise it formats Value with the output format and passes that string to
 * obtaDexGraphics_zm.RenderTextBox.
 */
using System.Drawing;
using System.Drawing.Text;

namespace DataReports
{
    internal class TextBoxField : PageField
    {
        internal TextData textdata;
        internal ColorData colordata;
        internal TextBoxInfo Info;

        private object _value_pm;
        /// <summary>
        /// Pre-broken lines for this field, kept per instance; they stay null until something
        /// assigns them.
        /// </summary>
        private TextLineBase[] _lines_pm;

        internal TextBoxField()
        {

        }

        internal TextBoxField(ref obtaDexControl c)
            : base(ref c)
        {
            var textBox = (obtaDexTextBox)c;
            textdata = new TextData(textBox.TextFont, textBox.TextAlign, textBox.WordWrap, textBox.OutputFormat, textBox.RightToLeft, textBox.Angle);
            colordata = new ColorData(textBox.ForeColor, textBox.BackColor);

            Info = new TextBoxInfo(ref textBox);
            Info.template = this;
        }

        internal override TextLineBase[] TextLines
        {
            get
            {
                return _lines_pm;
            }
            set
            {
                _lines_pm = value;
            }
        }

        internal override object Value
        {
            get
            {
                return _value_pm;
            }
            set
            {
                _value_pm = value;
            }
        }

        internal static TextBoxField GetNew(ref mainPageField mPField, int colIdx_pm)
        {
            TextBoxField ret_zr = new TextBoxField();

            TextBoxField textBoxField = mPField.tbxField;
            PropertiesChanged propertieschanged = mPField.propertieschanged;
            obtaDexTextBox dbTextBox = textBoxField.Info.TextBox;

            ret_zr.colIdx = colIdx_pm;
            ret_zr.control = textBoxField.control;
            ret_zr.visible = dbTextBox.Visible;
            ret_zr.border = dbTextBox.Border;
            ret_zr.Info = textBoxField.Info;

            // Value is read from the control during this call, so each record's field keeps the
            // value current at that moment.
            ret_zr.Value = dbTextBox.Value;

            if (propertieschanged.Bound != PropertiesChanged.NoChange)
            {
                ret_zr.bounddata = new BoundData(dbTextBox.Left, dbTextBox.Top, dbTextBox.Width, dbTextBox.Height, true);
            }
            else
            {
                ret_zr.bounddata = ((colIdx_pm > 0) && (mPField.colBoundData != null))
                    ? mPField.colBoundData[colIdx_pm]
                    : textBoxField.bounddata;
            }

            if (propertieschanged.Text != PropertiesChanged.NoChange)
            {
                ret_zr.textdata = new TextData(dbTextBox.TextFont, dbTextBox.TextAlign, dbTextBox.WordWrap, dbTextBox.OutputFormat, dbTextBox.RightToLeft, dbTextBox.Angle);
            }
            else
            {
                ret_zr.textdata = textBoxField.textdata;
            }

            if (propertieschanged.Color != PropertiesChanged.NoChange)
            {
                ret_zr.colordata = new ColorData(dbTextBox.ForeColor, dbTextBox.BackColor);
            }
            else
            {
                ret_zr.colordata = textBoxField.colordata;
            }

            return ret_zr;
        }

        /// <summary>
        /// The copy gets its own bounds object and shares Value, text data and color data.
        /// TextLines is not copied, so the clone renders from its formatted Value until lines are
        /// assigned.
        /// </summary>
        internal static TextBoxField Clone(ref TextBoxField tbxField_pm)
        {
            return new TextBoxField
                {
                    colIdx = tbxField_pm.colIdx,
                    control = tbxField_pm.control,
                    bounddata = BoundData.Clone(ref tbxField_pm.bounddata),
                    textdata = tbxField_pm.textdata,
                    colordata = tbxField_pm.colordata,
                    visible = tbxField_pm.visible,
                    border = tbxField_pm.border,
                    IsClone = true,
                    Info = tbxField_pm.Info,
                    Value = tbxField_pm.Value,
                    SplitInfo = tbxField_pm.SplitInfo
                };
        }

        internal static void Render(Graphics g, TextBoxField txtField_pm, RectangleF bound_pm)
        {
            TextData td = txtField_pm.textdata;
            string text_zl = string.Empty;
            TextLineBase[] lines_zl = txtField_pm.TextLines;
            // Only one of text_zl and lines_zl is passed non-null; the lines are used whenever
            // there is at least one.
            if ((lines_zl != null) && (lines_zl.Length > 0))
            {
                text_zl = null;
            }
            else
            {
                text_zl = TextBoxInfo.GetString(txtField_pm.Value, td.OutputFormat);
                lines_zl = null;
            }

            obtaDexGraphics_zm.RenderTextBox(ref g, bound_pm, txtField_pm.colordata.BackColor, text_zl, lines_zl,
                txtField_pm.colordata.ForeColor, ref td.Font, td.StringFormat, td.Angle,
                ref txtField_pm.border);
        }
    }
}
