namespace DataReports.Design
{
    /// <summary>
    /// Raised by DesignerCollection with the position and the designer inserted or removed.
    /// </summary>
    internal delegate void CollectionChange(int index, DesignerSection value);
}
