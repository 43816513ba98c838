using System;

namespace DataReports.Design
{
    /// <summary>
    /// What the designer changed in the report's layout.
    /// </summary>
    public enum LayoutChangedType
    {
        SectionAdd,
        SectionDelete,
        ControlAdd,
        GroupReOrder
    }

    /// <summary>
    /// sender is the report whose layout changed.
    /// </summary>
    public delegate void LayoutChangedHandler(object sender, LayoutChangedArgs e);

    public class LayoutChangedArgs : EventArgs
    {
        private LayoutChangedType _Type_pm;

        public LayoutChangedArgs(LayoutChangedType type)
        {
            _Type_pm = type;
        }

        public LayoutChangedType Type
        {
            get { return _Type_pm; }
        }
    }
}
