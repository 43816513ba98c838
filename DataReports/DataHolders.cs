/*
 * Two small growable buffers used during page layout. GroupRepeatList first registers string keys
 * with UpdateKey, then attaches a PageRow to a registered key with UpdateItem. GetHeight totals
 * those rows against the bounds set by SetBound. PageBreaks records float positions in the order
 * added and enumerates only the filled slots.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DataReports
{
	internal class GroupRepeatList
	{
		//Member variables_pm
		private string[] _keys_pm;
		private PageRow[] _items_pm;
		private int _size_pm;
		private float _height_pm;
		private bool _modified_pm;
		private float _prTop_pm;
		private float _prBottom_pm;
		private float _minCutHeight_pm;

		//Constructor
		internal GroupRepeatList()
		{
			_size_pm = 0;
			_keys_pm = new string[10];
			_items_pm = new PageRow[10];
		}


		//Namespace_pm accessible variables_pm
		internal PageRow this[int index_pm]
		{
			get
			{
				return _items_pm[index_pm];
			}
		}

		internal int Size
		{
			get
			{
				return _size_pm;
			}
		}

		internal void SetBound(float prTop_pm, float prBottom_pm, float minCutHeight_pm)
		{
			_prTop_pm = prTop_pm;
			_prBottom_pm = prBottom_pm;
			_minCutHeight_pm = minCutHeight_pm;
		}


		//methods_pm
		private int IndexOf_pm(string key_pm)
		{
			if (Helper.IsNullString(key_pm))
			{
				return -1;
			}
			for (int i = 0; i < _size_pm; i++)
			{
				if (key_pm == _keys_pm[i])
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// A key already present is not added again, so each key keeps the slot it first got and
		/// UpdateItem fills that same slot.
		/// </summary>
		internal void UpdateKey(string key_pm)
		{
			if (IndexOf_pm(key_pm) == -1)
			{
				CheckCapacity_pm();
				_keys_pm[_size_pm] = key_pm;
				_size_pm++;
			}
		}

		/// <summary>
		/// A key that was never registered is ignored and leaves the cached height unchanged.
		/// </summary>
		internal void UpdateItem(string key, PageRow val)
		{
			int idx = IndexOf_pm(key);
			if (idx > -1)
			{
				_items_pm[idx] = val;
				_modified_pm = true;
			}
		}

		/// <summary>
		/// The total is recomputed only after UpdateItem has changed a row; otherwise the cached
		/// value is returned. If the rows would push past the bottom bound the height becomes 0:
		/// top 100, rows 20 and 30, minimum cut 10 and bottom 150 give 160 &gt; 150, so 0.
		/// </summary>
		internal float GetHeight()
		{
			if (_modified_pm)
			{
				_height_pm = 0f;
				foreach (PageRow pr in _items_pm)
				{
					_height_pm += (pr != null ? pr.Height : 0f);
				}
				_modified_pm = false;
				if (_prTop_pm + _height_pm + _minCutHeight_pm > _prBottom_pm)
				{
					_height_pm = 0;
				}
			}
			return _height_pm;
		}
		internal void Clear()
		{
			_size_pm = 0;
			_keys_pm = new string[10];
			_items_pm = new PageRow[10];
		}

		//only supporting methods_pm
		private void CheckCapacity_pm()
		{
			// Keys and rows grow together, doubling from 10 to 20 slots, so a key and its row keep
			// one shared index.
			if (_size_pm >= _items_pm.Length)
			{
				string[] tem1 = new string[_size_pm * 2];
				Array.Copy(_keys_pm, tem1, _size_pm);
				_keys_pm = tem1;

				PageRow[] tem2 = new PageRow[_size_pm * 2];
				Array.Copy(_items_pm, tem2, _size_pm);
				_items_pm = tem2;
			}
		}

	}


  // Collection of page-breaks
  internal class PageBreaks : IEnumerable
  {
    //Member variables_pm
    private float[] _PbTop_pm;
    private int _size_pm;
    internal PageBreaks()
    {
      _PbTop_pm = new float[10];
      _size_pm = 0;
    }

    internal float this[int idx_pm]
    {
      get { return _PbTop_pm[idx_pm]; }
    }
    internal int Count
    {
      get { return _size_pm; }
    }
    internal void Add(float pbtop_pm)
    {
      CheckCapacity_pm();
      _PbTop_pm.SetValue(pbtop_pm, _size_pm); 
      _size_pm++;
    }

    private void CheckCapacity_pm()
    {
      if (_size_pm < _PbTop_pm.Length)
      {
        return;
      }
      // Break positions grow ten slots at a time, for example from 10 to 20.
      float[] tem = new float[(_PbTop_pm.Length + 10)];
      Array.Copy(_PbTop_pm, tem, _size_pm);
      _PbTop_pm = tem;
    }

    public IEnumerator GetEnumerator()
    {
      return new ArrayEnumerator(_PbTop_pm, _size_pm);
    }
  }
}
