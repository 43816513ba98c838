namespace DataReports.Design
{
    /// <summary>
    /// Which mouse event DesignerSection.RaiseMouseEvents passes on to the section's parts.
    /// </summary>
    internal enum MouseState
    {
        Move,
        Down,
        DoubleClick
    }
}
