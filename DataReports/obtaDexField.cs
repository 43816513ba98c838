using System;

namespace DataReports {
	/// <summary>
	/// One data column of the report, or a control-bound alias ("Control.Field") of one.
	/// A stored field keeps every fetched value (one slot per row) for aggregates.
	/// </summary>
	public class obtaDexField {
		private string _name_pm;
		private int _colIndex_pm;
		private TypeCode _typecode_pm;
		private bool _isDBValue_pm;
		private object _current_pm;
		private object _previous_pm;
		private obtaDexField _dbField_pm;
		private bool _stored_pm;
		private DataStorage _storage_pm;

		internal obtaDexField(string name, int colIndex, TypeCode typecode, bool isDBValue) {
			_name_pm = name;
			_colIndex_pm = colIndex;
			_typecode_pm = typecode;
			_isDBValue_pm = isDBValue;
			_current_pm = DBNull.Value;
			_previous_pm = DBNull.Value;
		}

		/// <summary>
		/// Alias of a data field: it takes the data field's value on each Update.
		/// </summary>
		public obtaDexField(string name, obtaDexField dbField) : this(name, -1, dbField.Typecode, false) {
			_dbField_pm = dbField;
		}

		public string Name { get { return _name_pm; } }
		/// <summary>-1: read by name (list, XML), or not read from the source at all.</summary>
		public int ColIndex { get { return _colIndex_pm; } }
		public TypeCode Typecode { get { return _typecode_pm; } }
		public bool IsDBValue { get { return _isDBValue_pm; } }
		internal obtaDexField dbField { get { return _dbField_pm; } }

		public object CurrentDBValue {
			get { return _current_pm; }
			set { Value = value; }
		}

		/// <summary>The value before the last MoveNext.</summary>
		public object PreviousDBValue { get { return _previous_pm; } }

		/// <summary>
		/// The current value; a database null reads as null. Setting it also rewrites this row's stored slot.
		/// </summary>
		public object Value {
			get { return _current_pm == DBNull.Value ? null : _current_pm; }
			set {
				_current_pm = value;
				if (_stored_pm && _storage_pm.Size > 0)
					_storage_pm.Update(value);
			}
		}

		internal bool Stored {
			get { return _stored_pm; }
			set {
				if (value && _storage_pm == null)
					_storage_pm = DataStorage.GetNew(_typecode_pm);
				_stored_pm = value;
			}
		}

		/// <summary>
		/// Next row: the current value becomes the previous one; a stored field opens this row's slot.
		/// </summary>
		internal void MoveNext() {
			_previous_pm = _current_pm;
			if (_stored_pm)
				_storage_pm.Add(_current_pm);
		}

		/// <summary>An alias takes its data field's current value.</summary>
		internal void Update() {
			if (_dbField_pm != null)
				Value = _dbField_pm._current_pm;
		}

		internal void Reset() {
			_current_pm = DBNull.Value;
			_previous_pm = DBNull.Value;
			if (_storage_pm != null)
				_storage_pm.Reset();
		}

		/// <summary>Aggregate of the stored rows from index to endIndex (both inclusive); null when nothing is stored.</summary>
		internal object Aggregate(int index, int endIndex, AggregateType summfx) {
			if (_storage_pm == null || _storage_pm.Size == 0)
				return null;
			return _storage_pm.Aggregate(index, Math.Min(endIndex, _storage_pm.Size - 1), summfx);
		}

		internal object Aggregate(AggregateType summfx) {
			return _storage_pm == null ? null : Aggregate(0, _storage_pm.Size - 1, summfx);
		}
	}
}
