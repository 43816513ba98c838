/*
 * Handles a rich-text field on a report page: it is built from a control, made once per record,
 * split across pages and drawn. Split and Render each load the RTF into a fresh rich text box, put
 * the field values in place of their placeholders with SetFieldValues_pm, and dispose the box
 * afterwards, so splitting and drawing see the same content. charFrom and charTo pick the slice of
 * characters that a field shows, and a charTo of -1 means up to the end. GetNew fills Values for
 * the current record, and Split divides a field into the part that fits and a continuation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataReports
{
    internal class RichTextField : PageField
    {
        internal ColorData colordata;
        internal RichTextInfo Info;

        internal string[] Values;
        internal string RTF;

        internal bool rightToLeft;

        /// <summary>
        /// The character range this field shows. Split narrows it, and a charTo of -1 becomes the
        /// text's full length at render time.
        /// </summary>
        internal int charFrom;
        internal int charTo;

        static RichTextField()
        {
            
        }

        internal RichTextField()
        {
            charFrom = 0;
            charTo = -1;
        }

        internal static obtaDexGraphics_zm.RichTextBox_zm GetRichTextBox()
        {
            return new obtaDexGraphics_zm.RichTextBox_zm() { ScrollBars = RichTextBoxScrollBars.None };
        }

        internal RichTextField(ref obtaDexControl c)
            : base(ref c)
        {
            var richText = (obtaDexRichText)c;
            colordata = new ColorData(richText.ForeColor, richText.BackColor);
            Values = null;
            charFrom = 0;
            charTo = -1;

            Info = new RichTextInfo(ref richText);
            Info.template = this;
        }

        internal RichTextField(ref obtaDexControl c, ref FieldsCollection fields_pm)
            : base(ref c)
        {
            var richText = (obtaDexRichText)c;
            colordata = new ColorData(richText.ForeColor, richText.BackColor);

            // Unlike the other constructor, this one gives Info the field collection and does not
            // set Info.template.
            Info = new RichTextInfo(ref richText, ref fields_pm);

            Values = null;
            charFrom = 0;
            charTo = -1;
        }

        /// <summary>
        /// Builds the field for one record from the template mPField.rtfField, sharing its Info and
        /// control. Each bound field's value becomes a string in field order, and null or DBNull
        /// becomes an empty string.
        /// </summary>
        internal static RichTextField GetNew(ref mainPageField mPField, int colIdx_pm)
        {
            var ret_zr = new RichTextField();

            RichTextField richTextField = mPField.rtfField;
            PropertiesChanged propertieschanged = mPField.propertieschanged;

            obtaDexRichText dbRichText = richTextField.Info.RichText;
            var fields = richTextField.Info.Fields;

            ret_zr.colIdx = colIdx_pm;
            ret_zr.Info = richTextField.Info;
            ret_zr.control = richTextField.control;
            ret_zr.visible = dbRichText.Visible;
            ret_zr.border = dbRichText.Border;

            ret_zr.RTF = dbRichText.RTF;
            ret_zr.rightToLeft = dbRichText.RightToLeft;
            if (fields != null)
            {
                ret_zr.Values = new string[fields.Length];
                int i = 0;
                object o;
                foreach (var fld in fields)
                {
                    o = fld.Value;
                    if ((o != null) && !(o is System.DBNull))
                    {
                        ret_zr.Values[i] = fld.Value.ToString();
                    }
                    else
                    {
                        ret_zr.Values[i] = string.Empty;
                    }
                    i++;
                }
            }

            // Changed bounds are read fresh from the control. Otherwise, columns after the first
            // use the column bounds; column 0, or a missing column list, shares the template's
            // bounds object, which BoundData's setters copy before changing when it is not marked
            // new.
            if (propertieschanged.Bound != PropertiesChanged.NoChange)
            {
                ret_zr.bounddata = new BoundData(dbRichText.Left, dbRichText.Top, dbRichText.Width, dbRichText.Height, true);
            }
            else
            {
                ret_zr.bounddata = ((colIdx_pm > 0) && (mPField.colBoundData != null))
                    ? mPField.colBoundData[colIdx_pm]
                    : richTextField.bounddata;
            }

            // Colors follow the same rule: a new ColorData only when they changed, otherwise the
            // template's is shared.
            if (propertieschanged.Color != PropertiesChanged.NoChange)
            {
                ret_zr.colordata = new ColorData(dbRichText.ForeColor, dbRichText.BackColor);
            }
            else
            {
                ret_zr.colordata = richTextField.colordata;
            }

            return ret_zr;
        }

        /// <summary>
        /// Cuts a field at splitHeight_pm. richField_pm keeps the part that fits and becomes
        /// splitHeight_pm tall, and the returned clone shows the rest starting at Y 0. The clone
        /// gets its own bounds copy but shares Info, Values, colors and SplitInfo with the
        /// original.
        /// </summary>
        internal static RichTextField Split(ref RichTextField richField_pm, float splitHeight_pm)
        {
            var ret_zr = new RichTextField();

            ret_zr.colIdx = richField_pm.colIdx;
            ret_zr.control = richField_pm.control;
            ret_zr.bounddata = BoundData.Clone(ref richField_pm.bounddata);
            ret_zr.colordata = richField_pm.colordata;
            ret_zr.visible = richField_pm.visible;
            ret_zr.border = richField_pm.border;
            ret_zr.IsClone = true;
            ret_zr.Info = richField_pm.Info;
            ret_zr.Values = richField_pm.Values;
            ret_zr.rightToLeft = richField_pm.rightToLeft;
            ret_zr.RTF = richField_pm.RTF;

            var richTextBox = GetRichTextBox();
            richTextBox.Rtf = richField_pm.RTF;
            richTextBox.ForeColor = richField_pm.colordata.ForeColor;
            richTextBox.BackColor = richField_pm.colordata.BackColor;
            SetFieldValues_pm(richTextBox, richField_pm);

            int charFrom_zr = richField_pm.charFrom;
            float height_zr = 0;

            // SplitRTF starts from the original's charFrom and writes back, through charFrom_zr,
            // the first character of the continuation, and the continuation's height. For example,
            // a result of 500 makes the original show up to character 499 and the clone show from
            // 500 to the end.
            obtaDexGraphics_zm.SplitRTF(richTextBox.Handle, richTextBox.TextLength, ret_zr.bounddata.Width, ret_zr.bounddata.Height, splitHeight_pm, ref charFrom_zr, out height_zr, out _);
            richTextBox.Dispose();
            // A result of -1 leaves the original's charTo as it was.
            if (charFrom_zr > -1)
            {
                richField_pm.charTo = charFrom_zr - 1;
            }

            richField_pm.Height = splitHeight_pm;

            ret_zr.charFrom = charFrom_zr;
            ret_zr.charTo = -1;

            ret_zr.Y = 0;
            ret_zr.Height = height_zr;

            ret_zr.SplitInfo = richField_pm.SplitInfo;

            return ret_zr;
        }

        /// <summary>
        /// Puts the field values in place of their [!Name] placeholders in the box's text, so it is
        /// measured, split and drawn with the same text.
        /// </summary>
        internal static void SetFieldValues_pm(obtaDexGraphics_zm.RichTextBox_zm richTextBox, RichTextField richField_pm)
        {
            var fields = richField_pm.Info.Fields;
            if (fields != null)
            {
                int index = 0;
                int findIdx_zm;
                string formattedName, fieldValue = string.Empty;
                foreach (obtaDexField fld in fields)
                {
                    formattedName = string.Format("[!{0}]", fld.Name);
                    findIdx_zm = richTextBox.Find(formattedName);
                    // Values are stored one per field in field order, so index moves forward for
                    // every field, whether or not its placeholder is found.
                    if (findIdx_zm == -1)
                    {
                        index++;
                        continue;
                    }
                    // Values needs at least one entry per field, in field order, as GetNew builds
                    // it.
                    fieldValue = richField_pm.Values[index];
                    index++;

                    // Find leaves the match selected, and setting SelectionLength to the
                    // placeholder's length then replacing SelectedText swaps the placeholder out.
                    // Searching again after each swap replaces every occurrence. A value that
                    // Helper.IsNullString reports as null is shown as [Null].
                    while (findIdx_zm != -1)
                    {
                        richTextBox.SelectionLength = formattedName.Length;
                        if (!Helper.IsNullString(fieldValue))
                        {
                            richTextBox.SelectedText = fieldValue;
                        }
                        else
                        {
                            richTextBox.SelectedText = "[Null]";
                        }
                        findIdx_zm = richTextBox.Find(formattedName);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the field's character slice into bound_pm, turning a charTo of -1 into the box's
        /// text length. The box is disposed after RenderRTF returns, and the image it gives back is
        /// passed on as is.
        /// </summary>
        internal static Image Render(Graphics g, RichTextField richField_pm, RectangleF bound_pm, bool useMetafile_pm, bool drawToInputGraphics)
        {
            var richTextBox = GetRichTextBox();
            richTextBox.Rtf = richField_pm.RTF;
            richTextBox.ForeColor = richField_pm.colordata.ForeColor;
            richTextBox.BackColor = richField_pm.colordata.BackColor;

            SetFieldValues_pm(richTextBox, richField_pm);

            int charTo_zm = (richField_pm.charTo == -1) ? richTextBox.TextLength : richField_pm.charTo;
            Image image = obtaDexGraphics_zm.RenderRTF(g, richTextBox.Handle, richTextBox.BackColor, richField_pm.border, bound_pm, false,
                                                    richField_pm.rightToLeft, richField_pm.charFrom, charTo_zm, useMetafile_pm, drawToInputGraphics);
            richTextBox.Dispose();
            return image;
        }
    }
}
