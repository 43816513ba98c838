using System.Collections;

namespace DataReports
{
    /// <summary>
    /// The report's cross-section boxes and lines (they belong to no single section).
    /// </summary>
    public class CrossSectionControlCollection : CollectionBase
    {
        public obtaDexControl this[int index]
        {
            get { return (obtaDexControl)InnerList[index]; }
        }

        public int Add(obtaDexControl c)
        {
            return InnerList.Add(c);
        }

        public void Remove(obtaDexControl c)
        {
            InnerList.Remove(c);
        }
    }
}
