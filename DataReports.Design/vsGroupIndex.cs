namespace DataReports.Design
{
    /// <summary>
    /// One group of a reorder: the header with its new position (GHIndex), or, recorded for undo,
    /// the header with its footer.
    /// </summary>
    internal class vsGroupIndex
    {
        internal GroupHeader GH;
        internal GroupFooter GF;
        internal int GHIndex;

        internal vsGroupIndex(int ghIndex, GroupHeader gh)
        {
            GHIndex = ghIndex;
            GH = gh;
        }

        internal vsGroupIndex(GroupHeader gh, GroupFooter gf)
        {
            GH = gh;
            GF = gf;
            GHIndex = gh.Index;
        }
    }
}
