/*
 * Keeps an ordered list of designer sections that can be looked up by position, by name ignoring
 * case, or by the Section each one wraps. Add, Insert, RemoveAt and Remove raise Inserted_zm or
 * Removed_zm after the list has changed. Each event passes the index and the item, so listeners
 * can keep parallel state in the same order.
 */
using System;
using System.Collections;

namespace DataReports.Design
{
	/// <summary>
	/// IndividualDesigners in a collection
	/// </summary>
	internal class DesignerCollection : IEnumerable
	{
		private ArrayList _al_pm;
		
		internal DesignerCollection()
		{
			_al_pm = new ArrayList();
		}
		public event CollectionChange Inserted_zm;
		public event CollectionChange Removed_zm;
		
		internal DesignerSection this[int index_pm] 
		{
			get {return(DesignerSection) _al_pm[index_pm];}
		}
		internal DesignerSection this[string name_pm]
		{
			get
			{
				// Returns the first section whose name matches ignoring case, or null when none
				// matches.
				foreach(DesignerSection i in _al_pm)
				{
					if(String.Compare(i.Name, name_pm, true) == 0)
						return i;
				}
				return null;
			}
		}
		internal DesignerSection this[Section s_pm]
		{
			get
			{
				foreach(DesignerSection i in _al_pm)
				{
					if (i.Section == s_pm)
						return i;
				}
				return null;
			}
		}
		internal int Count{get{return _al_pm.Count;}}
		
		internal int IndexOf(DesignerSection value_pm)
		{
			return _al_pm.IndexOf(value_pm);
		}
		internal int IndexOf(string name_pm)
		{
			int idx = 0;
			foreach(DesignerSection i in _al_pm)
			{
				if(String.Compare(i.Name, name_pm, true) == 0)
					return idx;
				idx ++;
			}
			return -1;
		}
		internal void Add(DesignerSection value_pm)
		{
			if(value_pm != null) 
			{
				// The count is read before adding, so the event gets the new item's index: with 3
				// items, the new one is at 3.
				int count = _al_pm.Count;
				_al_pm.Add(value_pm);
				if (Inserted_zm != null)
					Inserted_zm(count, value_pm);
			}
			else
				throw new Exception("DesignerSection Is Null");
		}
		internal void Insert(int index, DesignerSection value_pm)
		{
			if(value_pm != null) 
			{
				_al_pm.Insert(index, value_pm);
				if(Inserted_zm != null)
					Inserted_zm(index, value_pm);
			}
			else
				throw new Exception("DesignerSection Is Null");
		}
		internal void RemoveAt(int index_pm)
		{
			// The item is read before removal so the event can still pass it.
			DesignerSection d = (DesignerSection) _al_pm[index_pm];
			_al_pm.RemoveAt(index_pm);
			if(Removed_zm != null)
				Removed_zm(index_pm, d);
		}
		internal void Remove(DesignerSection value_pm)
		{
			// If the item is not in the list, IndexOf gives -1 and RemoveAt throws before any
			// event is raised.
			int index = IndexOf(value_pm);
			_al_pm.RemoveAt(index);
			if(Removed_zm != null)
				Removed_zm(index, value_pm);
		}
		internal void Clear()
		{
			// Clear raises Removed_zm for each designer, last first, so listeners can mirror the removals.
			for(int i = _al_pm.Count - 1; i >= 0; i--)
				RemoveAt(i);
		}
		public IEnumerator GetEnumerator()
		{
			return _al_pm.GetEnumerator();
		}
	}
}
