/*
 * Holds the child bookmarks of one owner in a growable array, keeping the live entries in slots 0
 * to Count-1. Add and Insert make the owner the Parent_gm of each stored bookmark, and RemoveAt
 * clears it. Null bookmarks are ignored, and nothing prevents the same bookmark from being stored
 * twice.
 */
using System;
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	public class Bookmarks
    {
        private Bookmark[] _items_pm ;
        private int _size_pm ;
        private PdfObject _parent_pm;

        internal Bookmarks(PdfObject parent_pm)
        {
            _size_pm =0;
            _parent_pm = parent_pm;
            // The array starts with ten slots, and CheckCapacity_pm doubles it when it is full.
            _items_pm = new Bookmark[10];
        }
		
		public Bookmark this[int index] 
		{
			get 
			{
				return _items_pm[index];
			}
		}

        public int Count 
        {
            get 
            {
                return _size_pm;
            }
        }
        public void Add(Bookmark bookmark) 
        {
			Add_gm(bookmark, false);
        }

		internal void Add_gm(Bookmark bookmark, bool isLoading_pm)
		{
			// A null bookmark is skipped silently and is not counted.
			if(bookmark == null) 
			{
				return;
			}
			CheckCapacity_pm();
			bookmark.Parent_gm = this._parent_pm;
			_items_pm[_size_pm ++] = bookmark;
		}

		public void Insert(int index, Bookmark bookmark) 
		{
			if(bookmark == null) 
			{
				return;
			}
			// An index equal to Count is accepted and appends at the end.
			if(index < 0 || index > _size_pm) 
			{
				throw new System.ArgumentOutOfRangeException("index","ArgumentOutOfRange");
			}
			CheckCapacity_pm();
			if(index < _size_pm) 
			{
				// With Count 3 and index 1, the items in slots 1 and 2 shift to slots 2 and 3,
				// freeing slot 1.
				Array.Copy(_items_pm, index, _items_pm, index + 1, _size_pm - index);
			}
			bookmark.Parent_gm = this._parent_pm;
			_items_pm[index] = bookmark;
			_size_pm ++;
		}

		public void RemoveAt(int index) 
		{
			if(index < 0 || index >= _size_pm) 
			{
				throw new System.ArgumentOutOfRangeException("index","ArgumentOutOfRange");
			}
			// Count drops first. With Count 4 and index 1, Count becomes 3 and the items in slots
			// 2 and 3 move to slots 1 and 2.
			_size_pm --;
			_items_pm[index].Parent_gm = null;
			if(index < _size_pm) 
			{
				Array.Copy(_items_pm, index + 1, _items_pm, index, _size_pm - index);
			}
			// Clearing the vacated last slot removes the leftover reference to the item that was
			// moved down.
			_items_pm[_size_pm] = null;
		}

		public void Remove(Bookmark bookmark) 
		{
			int index =IndexOf(bookmark);
			if(index != -1) RemoveAt(index);
		}

		public int IndexOf(Bookmark bookmark) 
		{
			// Returns the first matching slot, or -1 when there is none. Remove relies on -1 to do
			// nothing.
			for(int i = 0; i < _size_pm; i ++) 
			{
				if(bookmark == _items_pm[i]) 
				{
					return i;
				}
			}
			return -1;
		}

        private void CheckCapacity_pm() 
        {
            // The array grows only when it is full. The eleventh add turns 10 slots into 20 and
            // copies over the first _size_pm entries.
            if(_size_pm < _items_pm.Length) 
            {
                return;
            }
            //double size
            Bookmark[] t = _items_pm;
            _items_pm = new Bookmark[2 * _items_pm.Length];
            Array.Copy(t, _items_pm, _size_pm);
		}		
    }
}
