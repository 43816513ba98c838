/*
 * Holds per-page layout data and small records that link design-time controls to the page fields
 * made from them. A Page keeps its body rows in a PageRowCollection in the order SetPageRow adds
 * them, and keeps optional header and footer rows apart. Its lookup methods copy a found row into
 * the caller's SectionContext and return true, or leave the context alone and return false. Each
 * Info class keeps the control it was built from, plus a template back-reference that the field
 * constructors set after creating the Info.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace DataReports
{
    class FxTextFieldPF
    {
        internal TextBoxField tbxField;
        internal obtaDexControl DetailControl;
        internal bool IsSkip;
    }

    public class Page
    {
        private int _pageIndex_pm;
        private PageRowCollection _pageRows_pm;
        /// <summary>
        /// Starts true in the constructor. Internal code may clear it, while the public
        /// ShowWaterMark property only reads it.
        /// </summary>
        internal bool showWaterMark;

        internal PageRow PageHeaderRow;
        internal PageRow PageFooterRow;

        internal Page (int index_pm)
        {
            _pageRows_pm = new PageRowCollection();
            _pageIndex_pm = index_pm;
            showWaterMark = true;
        }

        public int PageIndex{get{return _pageIndex_pm;}}

        internal PageRowCollection PageRows{get{return _pageRows_pm;}}

        internal int CountPageRow
        {
            get {return _pageRows_pm.Count;}
        }

        internal void SetPageRow(PageRow pageRow_pm)
        {
            _pageRows_pm.Add(pageRow_pm);
        }

        public bool ShowWaterMark
        {
            get{return showWaterMark;}
        }

        /// <summary>
        /// Reports the same count as CountPageRow. Header and footer rows sit in their own fields
        /// and are not part of this count unless they were also added through SetPageRow.
        /// </summary>
        public int SectionCount{get{return _pageRows_pm.Count;}}

        public bool PageHeaderContext(ref SectionContext context)
        {
            if(PageHeaderRow != null)
            {
                context.SetContext(PageHeaderRow);
                return true;
            }
            return false;
        }

        public bool PageFooterContext(ref SectionContext context)
        {
            if(PageFooterRow != null)
            {
                context.SetContext(PageFooterRow);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Valid indexes run from 0 to Count - 1. For example, with 3 rows an index of 3 or -1
        /// returns false and leaves the context as it was.
        /// </summary>
        public bool SectionContext(ref SectionContext context, int index)
        {
            if(index > -1 && index < this.PageRows.Count)
            {
                context.SetContext(PageRows.Item(index));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans rows in order and stops at the first non-null row whose Info.Name matches under
        /// Helper.strCompare. With duplicate names only the earliest row is found.
        /// </summary>
        public bool SectionContext(ref SectionContext context, string name)
        {
            int n = this.PageRows.Count;
            PageRow pr;

            for(int i = 0; i < n; i ++)
            {
                if((pr=PageRows.Item(i)) != null && Helper.strCompare(pr.Info.Name,name,true))
                {
                    context.SetContext(pr);
                    return true;
                }
            }
            return false;
        }
    }

    internal class CheckBoxInfo
    {
        internal obtaDexField Field;
        internal obtaDexCheckBox CheckBox;
        internal CheckBoxField template;

        internal CheckBoxInfo(ref obtaDexCheckBox c)
        {
            CheckBox = c;
        }
    }

    internal class BarcodeInfo
    {
        internal obtaDexField Field;
        internal obtaDexBarcode Barcode;
        internal BarcodeField template;

        internal BarcodeInfo(ref obtaDexBarcode barCode_pm)
        {
            Barcode = barCode_pm;
        }
    }

    internal class ChartInfo
    {
        internal obtaDexField Field;
        internal obtaDexChart Chart;
        internal bool IsUpdated;
        internal ChartField template;

        internal ChartInfo(ref obtaDexChart chart_pm)
        {
            // IsUpdated starts false so that the first ChartField.GetNew call on this Info may
            // render the chart; later calls skip that step.
            IsUpdated = false;
            Chart = chart_pm;
        }
    }

    internal class CrossSectionInfo
    {
        internal CrossSectionControl CrossSectionControl;
        internal CrossSectionVertex_zm Vertex;
        internal CrossSectionField template;

        internal CrossSectionInfo(ref CrossSectionControl csc)
        {
            this.CrossSectionControl = csc;
            Vertex = CrossSectionVertex_zm.None;
        }
    }
}
