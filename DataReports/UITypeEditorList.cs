/*
 * Lets a property grid edit a string-array property in a modal list dialog. GetEditStyle asks for
 * a modal editor when there is an instance to edit. EditValue shows the static frmListEditor if
 * one is assigned, otherwise a new frmUIListEditor, and passes it the current array. It returns
 * the edited list only when the dialog closes with OK.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace DataReports
{
    public class UITypeEditorList : UITypeEditor
    {
        public static IListEditorDialog frmListEditor;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IListEditorDialog dlg;
            if (context == null || context.Instance == null || provider == null)
            {
                return value;
            }
            IListEditorDialog dialog;
            if (frmListEditor == null)
            {
                dialog = new frmUIListEditor();
            }
            else
            {
                dialog = frmListEditor;
            }

            string field = (context.PropertyDescriptor != null) ? context.PropertyDescriptor.Name : string.Empty;
            dlg = dialog;
            dlg.Caption = "Data-Reports.NET - " + field;
            // A value that is not a string array reaches the dialog as null.
            dlg.ListData = ((value != null) && (value is string[])) ? ((string[])value) : null;
            if (dlg.ShowDialogEx() == DialogResult.OK)
            {
                return dlg.ListData;
            }

            return value;
        }
    }
}
