/*
 * A fixed-capacity list of PageField objects whose size is set at construction or by Reset; adding
 * past capacity throws instead of growing. Fields are either appended in order or placed by
 * control index plus a column offset, and can then be ordered by control index. GetFields and Trim
 * expose just the counted front.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DataReports
{
	#region PageFields
	internal class PageFields : IEnumerable
	{
		//Member variables_pm
		private PageField[] _data_pm;
		private int _size_pm;
		
		internal PageFields(int capacity_pm)
		{
			_data_pm = new PageField[capacity_pm];
			_size_pm = 0;
		}
		
		internal PageField this[int idx_pm]
		{
			get
			{
				return _data_pm[idx_pm];
			}
		}

		internal PageField Field(string strName_pm)
		{
			// Scans every slot, not only the counted ones, and skips empty slots; the first
			// case-sensitive name match wins, otherwise null.
			foreach (PageField pf in _data_pm)
			{
				if (pf != null && string.Compare(strName_pm,pf.Name)==0) return pf;
			}
			return null;
		}
		internal int Count
		{
			get
			{
				return _size_pm;
			}
		}
		internal int Capacity
		{
			get
			{
				return _data_pm.Length;
			}
		}

		internal void Add(PageField pagefield_pm)
		{
			if (_size_pm < _data_pm.Length)
			{
				_data_pm.SetValue(pagefield_pm, _size_pm);
				_size_pm++;
			}
			else
			{
				throw (new System.IndexOutOfRangeException("Exceeds Capacity of fixed sized Array"));
			}
		}

		internal void AddToIndex(PageField pagefield_pm, int colOffset_pm)
		{
			if (_size_pm < _data_pm.Length)
			{
				// Count rises by one, but the slot is the control index plus the offset; for
				// example index 2 with offset 3 fills slot 5.
				_data_pm.SetValue(pagefield_pm, pagefield_pm.control.Index + colOffset_pm);
				_size_pm++;
			}
			else
			{
				throw (new System.IndexOutOfRangeException("Exceeds Capacity of fixed sized Array"));
			}
		}

		internal void SortByIndex()
		{
			Array.Sort(_data_pm, 0, _size_pm, new SortIndex_pm());
		}

		internal void Trim()
		{
			PageField[] tem = _data_pm;
			_data_pm = new PageField[_size_pm];
			Array.Copy(tem, _data_pm, _size_pm);
		}

		internal PageField[] GetFields()
		{
			// When the array is exactly full the internal array itself is returned, so callers
			// share it; otherwise they get a copy.
			if (_data_pm.Length == _size_pm)
			{
				return _data_pm;
			}
			PageField[] fields_pm = new PageField[_size_pm];
			Array.Copy(_data_pm, fields_pm, _size_pm);
			return fields_pm;
		}

		internal void Reset(int len)
		{
			_data_pm = new PageField[len];
			_size_pm = 0;
		}

		public IEnumerator GetEnumerator()
		{
			return new ArrayEnumerator(_data_pm, _size_pm);
		}

		private class SortIndex_pm : IComparer
		{
			public int Compare(object x, object y)
			{
				int x_pm = ((PageField)x).control.Index;
				int y_pm = ((PageField)y).control.Index;
				int comparer_pm = 0;
				if (x_pm > y_pm)
					comparer_pm = 1;
				if (x_pm < y_pm)
					comparer_pm = -1;

				return comparer_pm;
			}
		}
	}
	#endregion
}
