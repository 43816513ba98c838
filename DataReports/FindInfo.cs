using System.Drawing;

namespace DataReports
{
    /// <summary>
    /// One search and its position: fill Text (and the options), give the page to start on, and
    /// call Document.Find again with the same object to go on from the last hit. Step is 1 forward,
    /// -1 backward. Bound is the hit in 96-dpi pixels on its page.
    /// </summary>
    public class FindInfo
    {
        public string Text;
        public Page page;
        public int Step = 1;
        public bool IsMatchCase;
        public bool IsMatchWhole;
        internal FindRowInfo Row = new FindRowInfo();
        internal FindFieldInfo Field;

        public RectangleF Bound { get; internal set; }

        internal void SetBound(RectangleF bound_pm)
        {
            Bound = bound_pm;
        }
    }

    class FindFieldInfo
    {
        internal PageField PF;
        internal int IDX;
    }

    class FindRowInfo
    {
        internal PageRow PdRow;
        internal int IDX;
    }

    class FindSRInfo : FindFieldInfo
    {
        // 현재 찾은 상위 항목
        internal FindSRInfo Parent;

        // 현재 찾은 행
        internal FindRowInfo Row;

        // 현재 상위 항목에서 찾은 필드 내용
        internal FindFieldInfo Field;

        // 해당 항목의 상대위치
        internal float Top;
        internal float Left;

        /// <summary>
        /// Row is always created here so callers can fill it directly, but Field stays null until
        /// set, and Parent is null for a top-level hit.
        /// </summary>
        internal FindSRInfo(FindSRInfo parent_pm)
        {
            Parent = parent_pm;

            Row = new FindRowInfo();
        }
    }
}
