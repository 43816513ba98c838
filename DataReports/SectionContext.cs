/*
 * Wraps one laid-out page row and gives access to its regular and cross-section fields through a
 * caller-supplied ControlContext. SetContext(PageRow) must run first, because every member reads
 * the row or its field lists. Lookups by name or index find a PageField and pass it to
 * GetControlContext_pm. That method dispatches on the field's ControlType to the matching
 * ControlContext.SetContext overload and reports whether the type is supported.
 */
using System;
using System.Drawing;

namespace DataReports
{
    public class SectionContext
    {
        private PageRow _pagerow_pm;
        private PageFields _pagefields_pm;
        private PageFields _crossSectionFields_pm;

        public SectionContext()
        {
        }

        public float Top{get{return _pagerow_pm.Top;}}
        public float Height{get{return _pagerow_pm.Height;}}
        public SectionType SectionType{get{return _pagerow_pm.Type;}}
        public Color BackColor{get{return _pagerow_pm.BackColor;}set{_pagerow_pm.BackColor = value;}}
        public bool Visible{get{return _pagerow_pm.Visible;}set{_pagerow_pm.Visible = value;}}
        public bool IsSplit{get{return _pagerow_pm.IsSplit;}}
        public int Count{get{return _pagefields_pm.Count;}}
        internal bool PrintAtBottom{get{return _pagerow_pm.Info.PrintAtBottom;}}
        /// <summary>
        /// Returns 0 when the row has no cross-section field list, so index lookups reject every
        /// index.
        /// </summary>
        public int CrossSectionControlCount
        {
            get{
                if(_crossSectionFields_pm == null)
                    return 0;
                else
                    return _crossSectionFields_pm.Count;
            }
        }
        /// <summary>
        /// Returns the result for the first field whose name matches according to
        /// Helper.strCompare; null entries are skipped, and no match returns false with the context
        /// unchanged.
        /// </summary>
        public bool GetControlContext(ref ControlContext context, string name,
                                        bool useMetafile)
        {
            int count = _pagefields_pm.Count;
            PageField field;
            for(int i = 0; i < count; i++)
            {
                field = _pagefields_pm[i];
                if(field != null && Helper.strCompare(field.Name, name, true))
                    return GetControlContext_pm(ref context, ref field,
                                                useMetafile);
            }
            return false;
        }
        /// <summary>
        /// The index is checked against Count; an out-of-range index returns false without touching
        /// the context.
        /// </summary>
        public bool GetControlContext(ref ControlContext context, int index,
                                        bool useMetafile)
        {
            if(index > -1 && index < Count)
            {
                PageField field = _pagefields_pm[index];
                return GetControlContext_pm(ref context, ref field, useMetafile);
            }
            return false;
        }
        /// <summary>
        /// Cross-section lookups always pass useMetafile as false, which only affects RichText
        /// fields.
        /// </summary>
        public bool GetCrossSectionControlContext(ref ControlContext context,
                                                    string name)
        {
            if(_crossSectionFields_pm == null)
                return false;

            int count = _crossSectionFields_pm.Count;
            PageField field;
            for(int i = 0; i < count; i++)
            {
                field = _crossSectionFields_pm[i];
                if(field != null && Helper.strCompare(field.Name, name, true))
                    return GetControlContext_pm(ref context, ref field, false);
            }
            return false;
        }
        public bool GetCrossSectionControlContext(ref ControlContext context,
                                                  int index)
        {
            if(index > -1 && index < CrossSectionControlCount)
            {
                PageField field = _crossSectionFields_pm[index];
                return GetControlContext_pm(ref context, ref field, false);
            }
            return false;
        }
        /// <summary>
        /// Returns false for types that have no overload, leaving the context as it was;
        /// CrossSectionBox and CrossSectionLine share one overload.
        /// </summary>
        private bool GetControlContext_pm(ref ControlContext context, ref PageField field_pm,
                                            bool useMetafile)
        {
            switch(field_pm.Type)
            {
                case ControlType.TextBox:
                    context.SetContext((TextBoxField)(field_pm));
                    break;
                case ControlType.Label:
                    context.SetContext((LabelField)(field_pm));
                    break;
                case ControlType.Picture:
                    context.SetContext((PictureField)(field_pm));
                    break;
                case ControlType.Line:
                    context.SetContext((LineField)(field_pm));
                    break;
                case ControlType.RichTextField:
                    context.SetContext((RichTextField)(field_pm), useMetafile);
                    break;
                case ControlType.CheckBox:
                    context.SetContext((CheckBoxField)(field_pm));
                    break;
                case ControlType.Shape:
                    context.SetContext((ShapeField)(field_pm));
                    break;
                case ControlType.SubReport:
                    context.SetContext((PageSRField)(field_pm));
                    break;
                case ControlType.Barcode:
                    context.SetContext((BarcodeField)(field_pm));
                    break;
                case ControlType.Chart:
                    context.SetContext((ChartField)(field_pm));
                    break;
                case ControlType.CrossSectionBox:
                case ControlType.CrossSectionLine:
                    context.SetContext((CrossSectionField)(field_pm));
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Must run before any other member is used; ControlContext.ChildSectionContext calls it
        /// with a subreport row.
        /// </summary>
        internal void SetContext(PageRow row_pm)
        {
            _pagerow_pm = row_pm;
            _pagefields_pm = row_pm.PFields;
            _crossSectionFields_pm = row_pm.CrossSectionFields;
        }
    }
}
