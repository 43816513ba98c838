using System;
using System.Collections;

namespace DataReports {
	/// <summary>
	/// The report's data fields in column order. Names are looked up without regard to case.
	/// </summary>
	public class FieldsCollection : IEnumerable {
		private ArrayList _list_pm = new ArrayList();

		public int Count { get { return _list_pm.Count; } }

		public obtaDexField this[int index] { get { return (obtaDexField)_list_pm[index]; } }

		/// <summary>Null when no field has this name.</summary>
		public obtaDexField this[string name] {
			get {
				int i = IndexOf_pm(name);
				return i < 0 ? null : (obtaDexField)_list_pm[i];
			}
		}

		/// <summary>A data field of the same name is replaced (a source initialized again).</summary>
		internal obtaDexField Add(string name, int colIndex, TypeCode typecode, bool isDBValue) {
			// The same column again (a sub-report's data is set up anew for each parent row) keeps
			// its field, so the controls' bound aliases go on reading it.
			int i = IndexOf_pm(name);
			if (i >= 0 && this[i].ColIndex == colIndex && this[i].Typecode == typecode && this[i].IsDBValue == isDBValue)
				return this[i];
			obtaDexField f = new obtaDexField(name, colIndex, typecode, isDBValue);
			if (i < 0)
				_list_pm.Add(f);
			else
				_list_pm[i] = f;
			return f;
		}

		/// <summary>Appends; aliases of unnamed controls may share a name.</summary>
		public void Add(obtaDexField field) {
			_list_pm.Add(field);
		}

		public void Clear() {
			_list_pm.Clear();
		}

		public IEnumerator GetEnumerator() {
			return _list_pm.GetEnumerator();
		}

		private int IndexOf_pm(string name) {
			if (name == null)
				return -1;
			for (int i = 0; i < _list_pm.Count; i++) {
				if (string.Compare(((obtaDexField)_list_pm[i]).Name, name, true) == 0)
					return i;
			}
			return -1;
		}
	}
}
