/*
 * Column stores that keep one value per report row in a growable array and compute aggregates over
 * inclusive index ranges. Int32Storage and SingleStorage convert each incoming value to their
 * number type; null, DBNull and failed conversions are stored as 0. ObjectStorage keeps values as
 * given and turns DBNull into null. Add appends at the current count after making room, Update
 * overwrites the latest value, and Reset discards everything. Aggregate dispatches to static
 * helpers that catch their own exceptions and answer null when they cannot produce a value.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace DataReports
{
    class Int32Storage:DataStorage
    {
        /// <summary>
        /// Its length is the capacity; only the first _size_zm slots hold added values.
        /// </summary>
        protected int[] _values;

        internal Int32Storage():base()
        {
            // Starts with room for 500 values, and CheckCapacity grows the array in steps of 1000.
            _values = new int[500];
        }

        internal Int32Storage(int capacity_pm):base()
        {
            _values = new int[capacity_pm];
        }

        internal override void Add(object data_pm)
        {
            // CheckCapacity must run first: when _size_zm equals the array length, writing at
            // _size_zm would throw IndexOutOfRangeException.
            CheckCapacity();
            Insert(_size_zm,data_pm);
            ++_size_zm;
        }

        /// <summary>
        /// Replaces the most recent value without changing the count. On an empty store it writes
        /// slot 0, which the next Add then overwrites.
        /// </summary>
        internal override void Update(object data_pm)
        {
            int ndx_pm;
            if(_size_zm > 0)
                ndx_pm = _size_zm - 1;
            else
                ndx_pm = 0;
            Insert(ndx_pm,data_pm);
        }

        /// <summary>
        /// Virtual so a subclass can change how values are converted; Add and Update both store
        /// through it.
        /// </summary>
        protected virtual void Insert(int index_pm, object data_pm)
        {
            if(data_pm == null || data_pm == DBNull.Value)
            {
                _values[index_pm] = 0;
            }
            else if(data_pm is int)
            {
                // The value is already an int, so SetValue stores it unchanged.
                _values.SetValue(data_pm,index_pm);
            }
            else if(data_pm is string)
            {
                int temp_pm;
                try
                {
                    // int.Parse reads the text with the current culture. Text such as "12.5" or
                    // "abc" throws, and 0 is stored instead.
                    temp_pm = int.Parse((string)data_pm);
                    _values[index_pm] = temp_pm;
                }
                catch{_values[index_pm] = 0;}
            }
            else
            {
                int temp_pm;
                try
                {
                    // Convert.ToInt32 rounds fractional numbers to the nearest even integer (2.5
                    // gives 2, 3.5 gives 4). Values outside the int range, or values that cannot
                    // be converted, store 0.
                    temp_pm = Convert.ToInt32(data_pm);
                    _values[index_pm] =temp_pm;
                }
                catch{_values[index_pm] = 0;}
            }
        }

        internal override void CheckCapacity()
        {
            // Grows by a fixed 1000 slots rather than doubling, so a full 500-slot array becomes
            // 1500, then 2500. Only the first _size_zm values are copied across.
            if(_size_zm >= _values.Length)
            {
                int [] d = new int[_values.Length + 1000];
                System.Array.Copy(_values,d,_size_zm);
                _values = d;
            }
        }
            
        /// <summary>
        /// Returns the live array, whose length is the capacity; the aggregate helpers below index
        /// it directly.
        /// </summary>
        internal int[] Values
        {
            get{return _values;}
        }

        /// <summary>
        /// Replaces the array instead of clearing it, so an array obtained earlier from Values
        /// keeps its old contents.
        /// </summary>
        internal override void Reset()
        {
            _values = new int[500];
            _size_zm = 0;
        }

        /// <summary>
        /// Both indexes are inclusive. Sum and Avg share one helper, the four spread statistics
        /// share Stat_pm, and any unlisted type returns null.
        /// </summary>
        internal override object Aggregate(int index_pm, int endIndex_pm, AggregateType summfx_pm)
        {
            if(summfx_pm == AggregateType.Sum)
            {
                return SumAvg_pm(this,index_pm,endIndex_pm,false);
            }
            else
                if(summfx_pm == AggregateType.Avg)
            {
                return SumAvg_pm(this,index_pm,endIndex_pm,true);
            }
            else
                if(summfx_pm == AggregateType.Count)
            {
                // Counts positions, not non-null values, because nulls were already stored as 0.
                // For example, indexes 3 to 7 give 5.
                return (endIndex_pm - index_pm +1);
            }
            else
                if(summfx_pm == AggregateType.Max)
            {
                return Max_pm(this,index_pm,endIndex_pm);
            }
            else
                if(summfx_pm == AggregateType.Min)
            {
                return Min_pm(this,index_pm,endIndex_pm);
            }
            else
                if(summfx_pm == AggregateType.StdDev)
            {
                return Stat_pm(this,index_pm,endIndex_pm,summfx_pm);
            }
            else
                if(summfx_pm == AggregateType.StdDevP)
            {
                return Stat_pm(this,index_pm,endIndex_pm,summfx_pm);
            }
            else
                if(summfx_pm == AggregateType.Var)
            {
                return Stat_pm(this,index_pm,endIndex_pm,summfx_pm);
            }
            else
                if(summfx_pm == AggregateType.VarP)
            {
                return Stat_pm(this,index_pm,endIndex_pm,summfx_pm);
            }
            return null;
        }

        /// <summary>
        /// The sum is an int, and Avg uses integer division, which drops the fraction: values 1 and
        /// 2 average to 1. If endIndex is below index, the loop does nothing and 0 is returned, not
        /// null. An index past the array throws inside the try and yields null.
        /// </summary>
        static private object SumAvg_pm(Int32Storage int32storage_pm, int index_pm, int endIndex_pm, bool IsAvg_pm)
        {
            try
            {
                int sum_pm = 0;
                int [] values_pm = int32storage_pm.Values;
                int i = index_pm;
                for(;i <= endIndex_pm; i++)
                {
                    sum_pm +=  values_pm[i];
                }

                if(IsAvg_pm)
                {
                    int count_pm = endIndex_pm - index_pm +1;
                    if(count_pm > 0)
                        sum_pm /= count_pm;
                }

                return sum_pm;
            }
            catch{}
            return null;
        }

        static private object Max_pm(Int32Storage int32storage_pm, int index_pm, int endIndex_pm)
        {
            try
            {
                int [] values_pm = int32storage_pm.Values;
                // A start past the array, or an empty range where index is above endIndex, yields
                // null. An endIndex past the array throws inside the loop and is also turned into
                // null.
                if(values_pm != null && values_pm.Length > 0 &&
                   index_pm < values_pm.Length && index_pm <= endIndex_pm)
                {
                    int max_pm = values_pm[index_pm];
                    int i = index_pm+1;
                    for(; i <= endIndex_pm; i++)
                    {
                        max_pm = Math.Max(max_pm,values_pm[i]);
                    }
                    return max_pm;
                }
            }
            catch{}
            return null;
        }

        static private object Min_pm(Int32Storage int32storage_pm, int index_pm, int endIndex_pm)
        {
            try
            {
                int [] values_pm = int32storage_pm.Values;
                if(values_pm != null && values_pm.Length > 0 &&
                    index_pm < values_pm.Length &&
                    index_pm <= endIndex_pm)
                {
                    // Mirrors Max_pm using Math.Min, with the same range checks.
                    int min_pm = values_pm[index_pm];
                    int i = index_pm+1;
                    for(; i <= endIndex_pm; i++)
                    {
                        min_pm = Math.Min(min_pm,values_pm[i]);
                    }
                    return min_pm;
                }
            }
            catch{}
            return null;
        }

        /// <summary>
        /// Computes variance from running sums as (n·Σx² − (Σx)²) divided by n(n−1) for the sample
        /// forms (StdDev, Var) or by n² for the population forms; the StdDev types then take the
        /// square root. Fewer than two records return null. Example for 2, 4, 6: n = 3, Σx = 12,
        /// Σx² = 56, so the numerator is 24. Var gives 24 / 6 = 4 and StdDev gives 2.
        /// </summary>
        static private object Stat_pm(Int32Storage int32storage_pm, int index_pm, int endIndex_pm, AggregateType summfx_pm)
        {
            int nRecs_pm = endIndex_pm - index_pm + 1;

            if(nRecs_pm > 1)
            {
                try
                {
                    // The sums are long: the squares leave the int range long before the result.
                    long data_pm = 0;
                    long sumvalue2_pm = 0;
                    long sumvalue_pm = 0;
                    int stdvalue_pm = 0;

                    int [] values_pm = int32storage_pm.Values;

                    for(int i = index_pm; i <= endIndex_pm; i++)
                    {
                        data_pm = values_pm[i];
                        sumvalue2_pm += data_pm * data_pm;
                        sumvalue_pm += data_pm;
                    }

                    if(summfx_pm == AggregateType.StdDev)
                    {
                        // The division runs in long arithmetic before Math.Sqrt, so its fraction
                        // is lost first. For 1 and 2 the numerator 1 divided by 2 gives 0, so
                        // StdDev is 0.
                        stdvalue_pm = (int) Math.Sqrt( (nRecs_pm * sumvalue2_pm - sumvalue_pm * sumvalue_pm)/  
                            (nRecs_pm * (nRecs_pm - 1)) ) ; 
                    }
                    else
                        if(summfx_pm == AggregateType.StdDevP)
                    {
                        stdvalue_pm = (int) Math.Sqrt( (nRecs_pm * sumvalue2_pm - sumvalue_pm * sumvalue_pm)/  
                            (nRecs_pm*nRecs_pm) );
                    }
                    else
                        if(summfx_pm == AggregateType.Var)
                    {
                        stdvalue_pm = (int)((nRecs_pm * sumvalue2_pm - sumvalue_pm * sumvalue_pm)/  
                            (nRecs_pm * (nRecs_pm - 1)));
                    }
                    else
                    {
                        // Any other type reaching here is treated as VarP; Aggregate only sends
                        // the four spread types to Stat_pm.
                        stdvalue_pm = (int)((nRecs_pm * sumvalue2_pm - sumvalue_pm * sumvalue_pm)/  
                            (nRecs_pm*nRecs_pm));
                    }

                    return stdvalue_pm;
                }
                catch{}
            }
            return null;
        }
    }

    /// <summary>
    /// Keeps values as objects without conversion, so Count is the only aggregate it can answer.
    /// </summary>
    class ObjectStorage:DataStorage
    {
        private object[] _values_pm;

        internal ObjectStorage():base()
        {
            _values_pm = new object[500];
        }

        internal ObjectStorage(int capacity_pm):base()
        {
            _values_pm = new object[capacity_pm];
        }

        internal override void Add(object data_pm)
        {
            CheckCapacity();
            Insert_pm(_size_zm,data_pm);
            ++_size_zm;
        }

        internal override void Update(object data_pm)
        {
            int ndx_pm;
            if(_size_zm > 0)
                ndx_pm = _size_zm - 1;
            else
                ndx_pm = 0;
            Insert_pm(ndx_pm,data_pm);
        }

        private void Insert_pm(int index_pm, object data_pm)
        {
            // Null and DBNull are both stored as null.
            if(data_pm == null || data_pm == DBNull.Value)
            {
                _values_pm[index_pm] = null;
            }
            else
            {
                _values_pm[index_pm] = data_pm;
            }
        }

        internal override void CheckCapacity()
        {
            if(_size_zm >= _values_pm.Length)
            {
                object[] d = new object[_values_pm.Length + 1000];
                System.Array.Copy(_values_pm,d,_size_zm);
                _values_pm = d;
            }
        }
            
        internal object[] Values
        {
            get{return _values_pm;}
        }

        internal override void Reset()
        {
            _values_pm = new object[500];
            _size_zm = 0;
        }

        internal override object Aggregate(int index_pm, int endIndex_pm, AggregateType summfx_pm)
        {
            // Only Count is supported; Sum, Max and every other type return null.
            if(summfx_pm == AggregateType.Count)
            {
                return Count_pm(this,index_pm,endIndex_pm);
            }

            return null;
        }

        /// <summary>
        /// Unlike the numeric stores, this counts only non-null entries: for ["a", null, 5] over 0
        /// to 2 it returns 2. An empty range returns 0. An index past the array ends the loop
        /// through the caught exception, and the count reached so far is returned.
        /// </summary>
        static private int Count_pm(ObjectStorage objectStorage_pm, int index_pm, int endIndex_pm)
        {
            int count_pm = 0; 
            try
            {
                object [] values_pm = objectStorage_pm.Values;
                object v_pm;
                for (int i = index_pm; i <= endIndex_pm; i++)
                {
                    v_pm = values_pm[i];
                    if(v_pm != null && v_pm != System.DBNull.Value)
                        ++count_pm;
                }
            }
            catch{}
            return count_pm;
        }
    }

    /// <summary>
    /// Uses the same layout, growth and Add/Update rules as Int32Storage, holding floats instead.
    /// </summary>
    class SingleStorage:DataStorage
    {
        protected float[] _values;

        internal SingleStorage():base()
        {
            _values = new float[500];
        }

        internal SingleStorage(int capacity_pm):base()
        {
            _values = new float[capacity_pm];
        }

        internal override void Add(object data_pm)
        {
            CheckCapacity();
            Insert(_size_zm,data_pm);
            ++_size_zm;
        }

        internal override void Update(object data_pm)
        {
            int ndx_pm;
            if(_size_zm > 0)
                ndx_pm = _size_zm - 1;
            else
                ndx_pm = 0;
            Insert(ndx_pm,data_pm);
        }

        protected virtual void Insert(int index_pm, object data_pm)
        {
            if(data_pm == null || data_pm == DBNull.Value)
            {
                _values[index_pm] = 0.0F;
            }
            else if(data_pm is Single)
            {
                _values.SetValue(data_pm,index_pm);
            }
            else if(data_pm is string)
            {
                float temp_pm;
                try
                {
                    // float.Parse follows the current culture, so the accepted decimal separator
                    // depends on it. Text that cannot be parsed stores 0.
                    temp_pm = float.Parse((string)data_pm);
                    _values[index_pm] = temp_pm;
                }
                catch{_values[index_pm] = 0.0F;}
            }
            else
            {
                float temp_pm;
                try
                {
                    // Convert.ToSingle covers other numeric types such as double and decimal,
                    // narrowing them to float precision; failures store 0.
                    temp_pm = Convert.ToSingle(data_pm);
                    _values[index_pm] =temp_pm;
                }
                catch{_values[index_pm] = 0.0F;}
            }
        }

        internal override void CheckCapacity()
        {
            if(_size_zm >= _values.Length)
            {
                float [] d = new float[_values.Length + 1000];
                System.Array.Copy(_values,d,_size_zm);
                this._values = d;
            }
        }
            
        internal float[] Values
        {
            get{return _values;}
        }

        internal override void Reset()
        {
            _values = new float[500];
            _size_zm = 0;
        }

        internal override object Aggregate(int index_pm, int endIndex_pm, AggregateType summfx_pm)
        {
            if(summfx_pm == AggregateType.Sum)
            {
                return SumAvg_pm(this,index_pm,endIndex_pm,false);
            }
            else
                if(summfx_pm == AggregateType.Avg)
            {
                return SumAvg_pm(this,index_pm,endIndex_pm,true);
            }
            else
                if(summfx_pm == AggregateType.Count)
            {
                // As in Int32Storage, this counts positions in the inclusive range, including the
                // zeros stored for nulls.
                return (endIndex_pm - index_pm +1);
            }
            else
                if(summfx_pm == AggregateType.Max)
            {
                return Max_pm(this,index_pm,endIndex_pm);
            }
            else
                if(summfx_pm == AggregateType.Min)
            {
                return Min_pm(this,index_pm,endIndex_pm);
            }
            else
                if(summfx_pm == AggregateType.StdDev)
            {
                return Stat_pm(this,index_pm,endIndex_pm,summfx_pm);
            }
            else
                if(summfx_pm == AggregateType.StdDevP)
            {
                return Stat_pm(this,index_pm,endIndex_pm,summfx_pm);
            }
            else
                if(summfx_pm == AggregateType.Var)
            {
                return Stat_pm(this,index_pm,endIndex_pm,summfx_pm);
            }
            else
                if(summfx_pm == AggregateType.VarP)
            {
                return Stat_pm(this,index_pm,endIndex_pm,summfx_pm);
            }
            return null;
        }

        /// <summary>
        /// Sums in float and divides by the count as a float, so Avg keeps its fraction: 1 and 2
        /// average to 1.5. An empty range returns 0.
        /// </summary>
        static private object SumAvg_pm(SingleStorage singleStorage_pm, int index_pm, int endIndex_pm, bool IsAvg_pm)
        {
            try
            {
                float sum_pm = 0.0F;
                float [] values_pm = singleStorage_pm.Values;
                int i = index_pm;
                for(;i <= endIndex_pm; i++)
                {
                    sum_pm +=  values_pm[i];
                }

                if(IsAvg_pm)
                {
                    float count_pm = endIndex_pm - index_pm +1;
                    if(count_pm > 0.0F)
                        sum_pm /= count_pm;
                }

                return sum_pm;
            }
            catch{}
            return null;
        }

        static private object Max_pm(SingleStorage singleStorage_pm, int index_pm, int endIndex_pm)
        {
            try
            {
                // Uses the same range checks as Int32Storage.Max_pm. Math.Max on floats returns
                // NaN if any value in the range is NaN.
                float [] values_pm = singleStorage_pm.Values;
                if(values_pm != null && values_pm.Length > 0 &&
                   index_pm < values_pm.Length && index_pm <= endIndex_pm)
                {
                    float max_pm = values_pm[index_pm];
                    int i = index_pm+1;
                    for(; i <= endIndex_pm; i++)
                    {
                        max_pm = Math.Max(max_pm,values_pm[i]);
                    }
                    return max_pm;
                }
            }
            catch{}
            return null;
        }

        static private object Min_pm(SingleStorage singleStorage_pm, int index_pm, int endIndex_pm)
        {
            try
            {
                float [] values_pm = singleStorage_pm.Values;
                if(values_pm != null && values_pm.Length > 0 &&
                    index_pm < values_pm.Length &&
                    index_pm <= endIndex_pm)
                {
                    float min_pm = values_pm[index_pm];
                    int i = index_pm+1;
                    for(; i <= endIndex_pm; i++)
                    {
                        min_pm = Math.Min(min_pm,values_pm[i]);
                    }
                    return min_pm;
                }
            }
            catch{}
            return null;
        }

        static private object Stat_pm(SingleStorage singleStorage_pm, int index_pm, int endIndex_pm, AggregateType summfx_pm)
        {
            // The record count and the sums are held as doubles: in float the sum of squares loses
            // the digits the difference below needs (already for 10000, 10001, 10002).
            double nRecs_pm = endIndex_pm - index_pm + 1;

            if(nRecs_pm > 1)
            {
                try
                {
                    double data_pm = 0.0;
                    double sumvalue2_pm = 0.0;
                    double sumvalue_pm = 0.0;
                    // The result is narrowed back to float only at the end. Sqrt runs on the full
                    // double quotient, so unlike the int version no fraction is cut first: 1 and 2
                    // give a sample StdDev of about 0.707.
                    float stdvalue_pm = 0.0F;

                    float [] values_pm = singleStorage_pm.Values;

                    for(int i = index_pm; i <= endIndex_pm; i++)
                    {
                        data_pm = values_pm[i];
                        sumvalue2_pm += data_pm * data_pm;
                        sumvalue_pm += data_pm;
                    }

                    if(summfx_pm == AggregateType.StdDev)
                    {
                        stdvalue_pm = (float) Math.Sqrt( (nRecs_pm * sumvalue2_pm - sumvalue_pm * sumvalue_pm)/  
                            (nRecs_pm * (nRecs_pm - 1)) ) ; 
                    }
                    else
                        if(summfx_pm == AggregateType.StdDevP)
                    {
                        stdvalue_pm = (float) Math.Sqrt( (nRecs_pm * sumvalue2_pm - sumvalue_pm * sumvalue_pm)/  
                            (nRecs_pm*nRecs_pm) );
                    }
                    else
                        if(summfx_pm == AggregateType.Var)
                    {
                        stdvalue_pm = (float)((nRecs_pm * sumvalue2_pm - sumvalue_pm * sumvalue_pm)/  
                                      (nRecs_pm * (nRecs_pm - 1)));
                    }
                    else
                    {
                        // Reached for VarP and for any other type passed in.
                        stdvalue_pm = (float)((nRecs_pm * sumvalue2_pm - sumvalue_pm * sumvalue_pm)/  
                            (nRecs_pm*nRecs_pm));
                    }

                    return stdvalue_pm;
                }
                catch{}
            }
            return null;
        }
    }
}
