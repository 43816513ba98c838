using System;

namespace DataReports
{
    /// <summary>
    /// The design-time model of one section: its page-row template, the fields made from its
    /// controls, and the text boxes that carry running totals or aggregates. The template row
    /// shares the FxTextFields array with this row.
    /// </summary>
    internal class mainPageRow
    {
        internal PageRow PRow;
        internal mainPageField[] mPageFields;
        internal mainPageField[] mCrossSectionFields;
        internal TextBoxField[] FxTextFields;
        internal FxTextFieldPF[] fxTextFieldPF;
        internal bool IsFirstDetail;
        internal int ColCount = 1;

        internal mainPageRow(ref Section s, int fieldCount_pm)
        {
            PRow = new PageRow(ref s);
            PRow.PFields = new PageFields(fieldCount_pm);
            mPageFields = new mainPageField[fieldCount_pm];
            FxTextFields = new TextBoxField[fieldCount_pm];
            PRow.FxTextFields = FxTextFields;
        }

        /// <summary>Keeps the first n fields; the template row gets room for n fields per column.</summary>
        internal void Trim(int n_pm)
        {
            Array.Resize(ref mPageFields, n_pm);
            PRow.PFields = new PageFields(n_pm * ColCount);
        }

        internal void TrimFxTextField(int n_pm)
        {
            Array.Resize(ref FxTextFields, n_pm);
            PRow.FxTextFields = FxTextFields;
        }

        /// <summary>
        /// Multi-column detail: each column is the controls' width plus the column spacing to the
        /// right of the one before.
        /// </summary>
        internal void SetMutliColFields(float columnWidth_pm)
        {
            MultiColumn mc_lm = PRow.Info.D.MultiColumn;
            ColCount = mc_lm.ColumnCount;
            foreach (mainPageField mf_lm in mPageFields)
                mf_lm.SetMutliColBounds(ColCount, columnWidth_pm + mc_lm.ColumnSpacing);
            PRow.PFields = new PageFields(mPageFields.Length * ColCount);
        }
    }

    internal class mainPageRows
    {
        private System.Collections.Generic.List<mainPageRow> _rows_pm;

        internal mainPageRows(int capacity_pm)
        {
            _rows_pm = new System.Collections.Generic.List<mainPageRow>(capacity_pm);
        }

        internal void Add(mainPageRow row_pm) { _rows_pm.Add(row_pm); }

        internal int Count { get { return _rows_pm.Count; } }

        internal mainPageRow this[int index_pm] { get { return _rows_pm[index_pm]; } }
    }
}
