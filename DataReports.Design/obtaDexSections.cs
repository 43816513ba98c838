using System;
using System.Collections;
using System.Windows.Forms;
using DataReports;

namespace DataReports.Design
{
	/// <summary>
	/// Holds the DataReports.Section items that we show - they might not be the DesignerSections, ie in idxs
	/// </summary>
	internal class obtaDexSections : System.Collections.IEnumerable
	{
		/// <summary>
		/// Entries past _size_pm are not live and may be stale.
		/// </summary>
		private Section[] _s_pm;
		private int _size_pm;
		
		internal obtaDexSections()
		{
			_s_pm = new DataReports.Section[10]; // initial capacity
			_size_pm = 0;
		}
		internal Section this[int idx] 
		{
			get 
			{
				// Indexing is bounded by capacity, not Count, so an index past Count can return a
				// stale or null entry.
				return(Section) _s_pm[idx]; 
			}
		}
		internal int Count
		{
			get{return _size_pm;}
		}
		internal void Add(Section s)
		{
			CheckCapacity_pm();
			_s_pm[_size_pm] = s;
			_size_pm++;
		}
		internal void Clear()
		{
			_size_pm = 0;
			// Clear drops the old array, so removed sections are no longer referenced from here.
			_s_pm = new Section[10];
		}
		private void CheckCapacity_pm()
		{
			if (_size_pm < _s_pm.Length)
				return;
			// Capacity grows by 10 each time, for example from 20 to 30 when the 21st section is
			// added.
			Section[] s_pm = new Section[_s_pm.Length + 10];  // increase capacity
			Array.Copy(_s_pm, s_pm, _size_pm);
			_s_pm = s_pm;
		}
		public IEnumerator GetEnumerator()
		{
			return new DataReports.ArrayEnumerator(_s_pm, _size_pm);
		}

	}
}
