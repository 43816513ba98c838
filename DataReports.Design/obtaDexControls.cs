using System;
using System.Collections;
using System.Windows.Forms;
using DataReports;

namespace DataReports.Design
{
	/// <summary>
	/// Holds the child controls (buttons) we show - but if sections are collapsed we won't draw buttons for all children of the section, or backgrounds for the sections
	/// hence we need to seperate children from sections
	/// </summary>
	internal class obtaDexControls : System.Collections.IEnumerable
	{
		/// <summary>
		/// Slots from _size_pm up may hold stale or null entries; only the first _size_pm are live.
		/// </summary>
		private obtaDexControl[] _c_pm;
		private int _size_pm;
		
		internal obtaDexControls()
		{
			_c_pm = new obtaDexControl[10]; // initial capacity 
		}
		internal obtaDexControl this[int idx] 
		{
			get 
			{
				// No check against _size_pm, so an index at or past Count can return a stale or
				// null entry instead of throwing.
				return(obtaDexControl) _c_pm[idx]; 
			}
		}
		internal int Count
		{
			get{return _size_pm;}
		}
		internal void Add(obtaDexControl c)
		{
			CheckCapacity_pm();
			_c_pm[_size_pm] = c;
			_size_pm++;
		}
		internal void Clear()
		{
			_size_pm = 0;
			_c_pm = new obtaDexControl[10];
		}
		private void CheckCapacity_pm()
		{
			if (_size_pm < _c_pm.Length)
				return;
			// Grows by a fixed 10 slots, so capacity goes 10, 20, 30; adding the 11th item copies
			// 10 entries.
			obtaDexControl[] c_pm = new obtaDexControl[_c_pm.Length + 10];  // increase capacity
			System.Array.Copy(_c_pm, c_pm, _size_pm);
			_c_pm = c_pm;
		}
		public IEnumerator GetEnumerator()
		{
			// The enumerator is given the count so it stops at the live entries, not the array
			// length.
			return new DataReports.ArrayEnumerator(_c_pm, _size_pm);
		}
	}
}
