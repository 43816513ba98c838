/*
 * Stores Page objects in a CollectionBase list with typed wrappers for lookup, appending,
 * inserting and removing; MaxPages is simply the number held.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace DataReports
{
	public class PagesCollection : CollectionBase
	{
		public int MaxPages
		{
			get
			{
				return Count;
			}
		}
		public int IndexOf(Page value)
		{
			return List.IndexOf(value);
		}

		public Page GetPage(int index)
		{
			return (Page)List[index];
		}

		public void AddPage(Page page)
		{
			List.Add(page);
		}

		/// <summary>
		/// Behaves exactly like Insert.
		/// </summary>
		public void AddPage(int index, Page page)
		{
			List.Insert(index, page);
		}
		public void Insert(int index, Page value)
		{
			List.Insert(index, value);
		}

		public void Remove(int index)
		{
			List.RemoveAt(index);
		}

		public void Remove(Page value)
		{
			List.Remove(value);
		}
	}
}
