using System;

// Implements various data collection storages and accumulators

namespace DataReports
{
	#region Initial Base Class
	internal abstract class DataStorage
	{
		//Member variables_pm
		protected int _size_zm;

		// abstract Methods_pm
		internal abstract void Reset();
		internal abstract void Add(Object data_pm);
		internal abstract void Update(object data_pm);
		internal abstract object Aggregate(int index_pm, int endIndex_pm, AggregateType summfx_pm);
		internal abstract void CheckCapacity();

		#region Base Class Constructor
		internal DataStorage()
		{
			_size_zm = 0;
		}
		#endregion
		#region Base Class - Methods_pm
		internal int Size
		{
			get
			{
				return _size_zm;
			}
		}
		/// <summary>
		/// Types that are not listed, including strings and dates, fall back to ObjectStorage.
		/// </summary>
		internal static DataStorage GetNew(TypeCode type_pm)
		{
			if (type_pm == TypeCode.Int32)
				return new Int32Storage();
			if (type_pm == TypeCode.Single)
				return new SingleStorage();
			if (type_pm == TypeCode.Double)
				return new DoubleStorage();
			if (type_pm == TypeCode.Decimal)
				return new DecimalStorage();
			if (type_pm == TypeCode.Int16)
				return new Int16Storage();
			if (type_pm == TypeCode.UInt16)
				return new UInt16Storage();
			if (type_pm == TypeCode.UInt32)
				return new UInt32Storage();
			if (type_pm == TypeCode.Int64)
				return new Int64Storage();
			if (type_pm == TypeCode.UInt64)
				return new UInt64Storage();

			// Default
			return new ObjectStorage();
		}
		#endregion
	}
	#endregion

	#region Decimal
	internal class DecimalStorage : DataStorage
	{
		//Member variables_pm
		protected decimal[] _values_pm;

		#region Constructor
		internal DecimalStorage()
		{
			// Starts with 500 slots and grows by 1000 each time it fills up.
			_values_pm = new decimal[500];
			_size_zm = 0;
		}
		internal DecimalStorage(int capacity_pm)
		{
			_values_pm = new decimal[capacity_pm];
			_size_zm = 0;
		}
		#endregion

		#region Decimal - Methods_pm
		internal override void Add(Object data_pm)
		{
			CheckCapacity();
			Insert_pm(_size_zm, data_pm);
			_size_zm++;
		}
		internal override void Update(object data_pm)
		{
			// last come data gets overwritten.
			int rowidx_pm;
			// Update overwrites the most recent row. With no rows yet, it writes slot 0 without
			// raising Size.
			if (_size_zm > 0)
				rowidx_pm = this._size_zm - 1;
			else
				rowidx_pm = 0;
			Insert_pm(rowidx_pm, data_pm);
		}
		protected virtual void Insert_pm(int index_pm, object data_pm)
		{
			// Null, DBNull and values that cannot be parsed or converted are stored as 0, so every
			// row holds a number.
			if ((data_pm == null) || (data_pm == System.DBNull.Value))
			{
				_values_pm[index_pm] = new Decimal();
				return;
			}
			if ((data_pm is decimal))
			{
				_values_pm.SetValue(data_pm, index_pm);
				return;
			}
			decimal temp_pm;
			if (data_pm is string)
			{
				try
				{
					// Parsing uses the current culture's number format.
					temp_pm = decimal.Parse((string)data_pm);
					_values_pm[index_pm] = temp_pm;
				}
				catch
				{
					_values_pm[index_pm] = new Decimal();
				}
				return;
			}
			try
			{
				temp_pm = System.Convert.ToDecimal(data_pm);
				_values_pm[index_pm] = temp_pm;
			}
			catch
			{
				_values_pm[index_pm] = new Decimal();
			}
		}
		internal override void CheckCapacity()
		{
			if (_size_zm >= _values_pm.Length)
			{
				decimal[] tem = new decimal[_values_pm.Length + 1000];
				Array.Copy(_values_pm, tem, _size_zm);
				_values_pm = tem;
			}
		}
		internal decimal[] Values
		{
			get
			{
				return this._values_pm;
			}
		}
		internal override void Reset()
		{
			_values_pm = new decimal[500];
			_size_zm = 0;
		}
		/// <summary>
		/// The index and endIndex bounds are inclusive row indexes. Count depends only on the
		/// bounds, e.g. rows 3 to 7 give 5. An unknown aggregate returns null.
		/// </summary>
		internal override object Aggregate(int index_pm, int endIndex_pm, AggregateType summfx_pm)
		{
			if (summfx_pm == AggregateType.Sum)
			{
				return SumAvg_pm(
					this, index_pm, endIndex_pm, false);
			}
			if (summfx_pm == AggregateType.Avg)
			{
				return SumAvg_pm(this, index_pm, endIndex_pm, true);
			}
			if (summfx_pm == AggregateType.Count)
			{
				return endIndex_pm - index_pm + 1;
			}
			if (summfx_pm == AggregateType.Max)
			{
				return Max_pm(this, index_pm, endIndex_pm);
			}
			if (summfx_pm == AggregateType.Min)
			{
				return Min_pm(this, index_pm, endIndex_pm);
			}
			if (summfx_pm == AggregateType.StdDev)
			{
				return Stat_pm(this, index_pm, endIndex_pm, summfx_pm);
			}
			if (summfx_pm == AggregateType.StdDevP)
			{
				return Stat_pm(this, index_pm, endIndex_pm, summfx_pm);
			}
			if (summfx_pm == AggregateType.Var)
			{
				return Stat_pm(this, index_pm, endIndex_pm, summfx_pm);
			}
			if (summfx_pm == AggregateType.VarP)
			{
				return Stat_pm(this, index_pm, endIndex_pm, summfx_pm);
			}
			return null;
		}
		private static object SumAvg_pm
			(DecimalStorage decimalStorage, int index_pm, int endIndex_pm, bool IsAvg_pm)
		{
			// Any failure, such as decimal overflow or a bound past the array, returns null rather
			// than throwing.
			try
			{
				decimal sum_pm = new Decimal();
				decimal[] values_pm = decimalStorage.Values;
				for (int i = index_pm; i <= endIndex_pm; i++)
				{
					sum_pm += values_pm[i];
				}
				// For an empty range, the sum 0 is returned undivided.
				if (IsAvg_pm)
				{
					decimal count_pm = (endIndex_pm - index_pm) + 1;
					if (count_pm > Decimal.Zero)
					{
						sum_pm /= count_pm;
					}
				}
				return sum_pm;
			}
			catch
			{
			}
			return null;
		}
		private static object Max_pm(DecimalStorage decimalStorage_pm, int index_pm, int endIndex_pm)
		{
			try
			{
				decimal[] values = decimalStorage_pm.Values;
				// Returns null when the range is empty or starts past the array.
				if ((values != null) && (values.Length != 0) && ((index_pm < values.Length) && (index_pm <= endIndex_pm)))
				{
					decimal max_pm = values[index_pm];
					for (int i = index_pm + 1; i <= endIndex_pm; i++)
					{
						max_pm = Math.Max(max_pm, values[i]);
					}
					return max_pm;
				}
			}
			catch
			{
			}
			return null;
		}
		private static object Min_pm(DecimalStorage decimalStorage_pm, int index_pm, int endIndex_pm)
		{
			try
			{
				decimal[] values = decimalStorage_pm.Values;
				if ((values != null) && (values.Length != 0) && ((index_pm < values.Length) && (index_pm <= endIndex_pm)))
				{
					decimal min_pm = values[index_pm];
					for (int i = index_pm + 1; i <= endIndex_pm; i++)
					{
						min_pm = Math.Min(min_pm, values[i]);
					}
					return min_pm;
				}
			}
			catch
			{
			}
			return null;
		}
		private static object Stat_pm(
			DecimalStorage decimalStorage_pm, int index_pm, int endIndex_pm, AggregateType summfx_pm)
		{
			// At least two values are needed; otherwise the result is null.
			decimal nRecs_pm = (endIndex_pm - index_pm) + 1;
			if (nRecs_pm > Decimal.One)
			{
				try
				{
					decimal data_pm = new Decimal();
					decimal sumvalue2_pm = new Decimal();
					decimal sumvalue_pm = new Decimal();
					decimal stdvalue_pm = new Decimal();
					decimal[] values_pm = decimalStorage_pm.Values;
					for (int i = index_pm; i <= endIndex_pm; i++)
					{
						data_pm = values_pm[i];
						sumvalue2_pm += (data_pm * data_pm);
						sumvalue_pm += data_pm;
					}
					// These use the one-pass formula (n·Σx² − (Σx)²) divided by n(n−1) for the
					// sample forms and by n² for the population forms. For example, 2, 4 and 6
					// give n=3, Σx²=56, Σx=12, so 24 on top: Var is 4, StdDev is 2, VarP is about
					// 2.667.
					if (summfx_pm == AggregateType.StdDev)
					{
						// The square root goes through double, so the decimal result carries
						// double precision.
						stdvalue_pm = (decimal)Math.Sqrt(
							(double)(((nRecs_pm * sumvalue2_pm) - (sumvalue_pm * sumvalue_pm)) / ((nRecs_pm * (nRecs_pm - 1)))));
					}
					else if (summfx_pm == AggregateType.StdDevP)
					{
						stdvalue_pm = (decimal)Math.Sqrt((double)(((nRecs_pm * sumvalue2_pm) - (sumvalue_pm * sumvalue_pm)) / (nRecs_pm * nRecs_pm)));
					}
					else if (summfx_pm == AggregateType.Var)
					{
						stdvalue_pm = ((nRecs_pm * sumvalue2_pm) - (sumvalue_pm * sumvalue_pm)) / (nRecs_pm * (nRecs_pm - 1));
					}
					else
					{
						stdvalue_pm = ((nRecs_pm * sumvalue2_pm) - (sumvalue_pm * sumvalue_pm)) / (nRecs_pm * nRecs_pm);
					}
					return stdvalue_pm;
				}
				catch
				{
				}
			}
			return null;
		}
		#endregion
	}
	#endregion

	#region Double
	internal class DoubleStorage : DataStorage
	{
		//Member variables_pm
		private double[] _values_pm;
		#region Constructor
		internal DoubleStorage()
		{
			// Same layout and growth as DecimalStorage.
			_values_pm = new double[500];
			_size_zm = 0;
		}
		internal DoubleStorage(int capacity_pm)
		{
			_values_pm = new double[capacity_pm];
			_size_zm = 0;
		}
		#endregion

		#region DoubleStorage - Methods_pm
		internal override void Add(Object data_pm)
		{
			CheckCapacity();
			Insert_pm(_size_zm, data_pm);
			_size_zm++;
		}
		internal override void Update(object data_pm)
		{
			// last come data gets overwritten.
			int rowidx_pm;
			if (_size_zm > 0)
				rowidx_pm = this._size_zm - 1;
			else
				rowidx_pm = 0;
			Insert_pm(rowidx_pm, data_pm);
		}
		private void Insert_pm(int index_pm, object data_pm)
		{
			if ((data_pm == null) || (data_pm == System.DBNull.Value))
			{
				_values_pm[index_pm] = new Double();
				return;
			}
			if ((data_pm is double))
			{
				_values_pm.SetValue(data_pm, index_pm);
				return;
			}
			double temp_pm;
			if (data_pm is string)
			{
				try
				{
					temp_pm = double.Parse((string)data_pm);
					_values_pm[index_pm] = temp_pm;
				}
				catch
				{
					_values_pm[index_pm] = new Double();
				}
				return;
			}
			try
			{
				temp_pm = System.Convert.ToDouble(data_pm);
				_values_pm[index_pm] = temp_pm;
			}
			catch
			{
				_values_pm[index_pm] = new Double();
			}
		}
		internal override void CheckCapacity()
		{
			if (_size_zm >= _values_pm.Length)
			{
				double[] tem = new double[_values_pm.Length + 1000];
				Array.Copy(_values_pm, tem, _size_zm);
				_values_pm = tem;
			}
		}
		internal double[] Values
		{
			get
			{
				return this._values_pm;
			}
		}
		internal override void Reset()
		{
			_values_pm = new double[500];
			_size_zm = 0;
		}
		internal override object Aggregate(int index_pm, int endIndex_pm, AggregateType summfx_pm)
		{
			if (summfx_pm == AggregateType.Sum)
			{
				return SumAvg_pm(
					this, index_pm, endIndex_pm, false);
			}
			if (summfx_pm == AggregateType.Avg)
			{
				return SumAvg_pm(this, index_pm, endIndex_pm, true);
			}
			if (summfx_pm == AggregateType.Count)
			{
				return (endIndex_pm - index_pm + 1);
			}
			if (summfx_pm == AggregateType.Max)
			{
				return Max_pm(this, index_pm, endIndex_pm);
			}
			if (summfx_pm == AggregateType.Min)
			{
				return Min_pm(this, index_pm, endIndex_pm);
			}
			if (summfx_pm == AggregateType.StdDev)
			{
				return Stat_pm(this, index_pm, endIndex_pm, summfx_pm);
			}
			if (summfx_pm == AggregateType.StdDevP)
			{
				return Stat_pm(this, index_pm, endIndex_pm, summfx_pm);
			}
			if (summfx_pm == AggregateType.Var)
			{
				return Stat_pm(this, index_pm, endIndex_pm, summfx_pm);
			}
			if (summfx_pm == AggregateType.VarP)
			{
				return Stat_pm(this, index_pm, endIndex_pm, summfx_pm);
			}
			return null;
		}
		private static object SumAvg_pm
			(DoubleStorage doubleStorage_pm, int index_pm, int endIndex_pm, bool IsAvg_pm)
		{
			// Double overflow gives infinity rather than an exception, so the catch here only
			// covers index errors.
			try
			{
				double sum_pm = 0;
				double[] values_pm = doubleStorage_pm.Values;
				for (int i = index_pm; i <= endIndex_pm; i++)
				{
					sum_pm += values_pm[i];
				}
				if (IsAvg_pm)
				{
					double count_pm = (endIndex_pm - index_pm) + 1;
					if (count_pm > 0)
					{
						sum_pm /= count_pm;
					}
				}
				return sum_pm;
			}
			catch
			{
			}
			return null;
		}
		private static object Max_pm(DoubleStorage doubleStorage_pm, int index_pm, int endIndex_pm)
		{
			try
			{
				double[] values = doubleStorage_pm.Values;
				if ((values != null) && (values.Length != 0) && ((index_pm < values.Length) && (index_pm <= endIndex_pm)))
				{
					double max_pm = values[index_pm];
					for (int i = index_pm + 1; i <= endIndex_pm; i++)
					{
						max_pm = Math.Max(max_pm, values[i]);
					}
					return max_pm;
				}
			}
			catch
			{
			}
			return null;
		}
		private static object Min_pm(DoubleStorage doubleStorage_pm, int index_pm, int endIndex_pm)
		{
			try
			{
				double[] values = doubleStorage_pm.Values;
				if ((values != null) && (values.Length != 0) && ((index_pm < values.Length) && (index_pm <= endIndex_pm)))
				{
					double min_pm = values[index_pm];
					for (int i = index_pm + 1; i <= endIndex_pm; i++)
					{
						min_pm = Math.Min(min_pm, values[i]);
					}
					return min_pm;
				}
			}
			catch
			{
			}
			return null;
		}
		private static object Stat_pm(
			DoubleStorage doubleStorage_pm, int index_pm, int endIndex_pm, AggregateType summfx_pm)
		{
			double nRecs_pm = (endIndex_pm - index_pm) + 1;
			if (nRecs_pm > 1)
			{
				try
				{
					double data_pm = 0;
					double sumvalue2_pm = 0;
					double sumvalue_pm = 0;
					double stdvalue_pm = 0;
					double[] values_pm = doubleStorage_pm.Values;
					for (int i = index_pm; i <= endIndex_pm; i++)
					{
						data_pm = values_pm[i];
						sumvalue2_pm += (data_pm * data_pm);
						sumvalue_pm += data_pm;
					}
					// Math.Sqrt returns NaN rather than throwing if rounding makes the numerator
					// negative.
					if (summfx_pm == AggregateType.StdDev)
					{
						stdvalue_pm = Math.Sqrt(
							(nRecs_pm * sumvalue2_pm - sumvalue_pm * sumvalue_pm) / (nRecs_pm * (nRecs_pm - 1)));
					}
					else if (summfx_pm == AggregateType.StdDevP)
					{
						stdvalue_pm = Math.Sqrt(
							((nRecs_pm * sumvalue2_pm) - (sumvalue_pm * sumvalue_pm)) / (nRecs_pm * nRecs_pm));
					}
					else if (summfx_pm == AggregateType.Var)
					{
						stdvalue_pm = ((nRecs_pm * sumvalue2_pm) - (sumvalue_pm * sumvalue_pm)) / (nRecs_pm * (nRecs_pm - 1));
					}
					else
					{
						stdvalue_pm = ((nRecs_pm * sumvalue2_pm) - (sumvalue_pm * sumvalue_pm)) / (nRecs_pm * nRecs_pm);
					}
					return stdvalue_pm;
				}
				catch
				{
				}
			}
			return null;
		}
		#endregion
	}
	#endregion


	#region UInt64
	/// <summary>
	/// Only the conversion differs; storage and aggregation come from DecimalStorage, which holds
	/// every 64-bit value exactly.
	/// </summary>
	internal class UInt64Storage : DecimalStorage
	{
		#region Constructor
		internal UInt64Storage()
		{
		}
		internal UInt64Storage(int capacity_pm)
			: base(capacity_pm)
		{
		}
		#endregion

		#region UInt64Storage - Methods_pm
		protected override void Insert_pm(int index_pm, object data_pm)
		{
			if ((data_pm == null) || (data_pm == System.DBNull.Value))
			{
				_values_pm[index_pm] = 0;
				return;
			}
			if ((data_pm is ulong))
			{
				_values_pm[index_pm] = (ulong)data_pm;
				return;
			}
			ulong temp_pm;
			if ((data_pm is string))
			{
				try
				{
					// Negative, too large or malformed text throws here and is stored as 0.
					temp_pm = ulong.Parse((string)data_pm);
					_values_pm[index_pm] = temp_pm;
				}
				catch
				{
					_values_pm[index_pm] = 0;
				}
				return;
			}
			try
			{
				// Negative or out-of-range numbers make Convert throw, so they are stored as 0.
				temp_pm = System.Convert.ToUInt64(data_pm);
				_values_pm[index_pm] = temp_pm;
			}
			catch
			{
				_values_pm[index_pm] = 0;
			}
		}
		#endregion
	}

	#endregion
}
