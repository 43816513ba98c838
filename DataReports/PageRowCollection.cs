/*
 * Keeps an ordered list of PageRow objects by passing each call to the List that CollectionBase
 * provides, so rows are stored and found by their position.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DataReports
{
    class PageRowCollection : CollectionBase
    {
        internal PageRowCollection()
            : base()
        {

        }

        internal PageRow Item(int Index_pm)
        {
            // The cast back to PageRow holds because Add and Insert only accept PageRow values.
            return ((PageRow)List[Index_pm]);
        }

        internal void Add(PageRow value_pm)
        {
            List.Add(value_pm);
        }

        internal int IndexOf(PageRow value_pm)
        {
            // Returns -1 when the row is not in the list.
            return List.IndexOf(value_pm);
        }

        internal void Insert(int index_pm, PageRow value_pm)
        {
            List.Insert(index_pm, value_pm);
        }

        internal void Remove(int Index_pm)
        {
            List.RemoveAt(Index_pm);
        }

        internal void Remove(PageRow Row_pm)
        {
            List.Remove(Row_pm);
        }
    }
}
