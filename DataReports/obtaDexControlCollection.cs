using System.Collections;
using System.Linq;

namespace DataReports
{
    /// <summary>
    /// The controls of one section, in z-order (Index = position after SetIndex).
    /// </summary>
    public class obtaDexControlCollection : CollectionBase
    {
        public obtaDexControl this[int index]
        {
            get { return (obtaDexControl)InnerList[index]; }
        }

        public int Add(obtaDexControl c)
        {
            return InnerList.Add(c);
        }

        public void Insert(int index, obtaDexControl c)
        {
            InnerList.Insert(index, c);
        }

        public int IndexOf(obtaDexControl c)
        {
            return InnerList.IndexOf(c);
        }

        public void Remove(obtaDexControl c)
        {
            InnerList.Remove(c);
        }

        /// <summary>
        /// Numbers every control by its position.
        /// </summary>
        public void SetIndex()
        {
            for (int i = 0; i < InnerList.Count; i++)
                this[i].Index = i;
        }

        /// <summary>
        /// The controls ordered by Top; controls with equal Top keep their order. The controls are
        /// numbered first: the engine puts each one's page field in the slot of its Index.
        /// </summary>
        public void SortByTop(out obtaDexControl[] sorted)
        {
            SetIndex();
            sorted = InnerList.Cast<obtaDexControl>().OrderBy(c => c.Top).ToArray();
        }

        /// <summary>
        /// Reorders the collection by the controls' Index (stable for equal indexes).
        /// </summary>
        public void SortByIndex()
        {
            obtaDexControl[] sorted = InnerList.Cast<obtaDexControl>().OrderBy(c => c.Index).ToArray();
            InnerList.Clear();
            InnerList.AddRange(sorted);
        }
    }
}
