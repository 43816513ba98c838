using System;
using System.Collections;

namespace DataReports
{
    /// <summary>
    /// The report's sections in band order.
    /// </summary>
    public class SectionCollection : CollectionBase
    {
        public SectionCollection()
            : base()
        {
        }

        public Section this[int index]
        {
            get { return (Section)List[index]; }
            set { List[index] = value; }
        }

        public int Add(Section value)
        {
            return List.Add(value);
        }

        public void Insert(int index, Section value)
        {
            List.Insert(index, value);
        }

        public int IndexOf(Section value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Index of the first section of this type; -1 when there is none.
        /// </summary>
        public int IndexOf(SectionType type)
        {
            for (int i = 0; i < List.Count; i++)
            {
                if (((Section)List[i]).Type == type)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The first section of this type; null when there is none.
        /// </summary>
        public Section GetItem(SectionType type)
        {
            int i = IndexOf(type);
            return i < 0 ? null : (Section)List[i];
        }
    }
}
