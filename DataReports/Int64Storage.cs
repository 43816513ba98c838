using System;

namespace DataReports
{
    internal class Int64Storage : DecimalStorage 
    {
        internal Int64Storage()
        {
        }

        internal Int64Storage(int capacity_pm) : base(capacity_pm)
        {
        }

        protected override void Insert_pm(int index_pm, object data_pm)
        {
            // Missing values become zero, so they cannot be told apart from a stored 0.
            if (data_pm == null || data_pm == DBNull.Value)
            {
                _values_pm[index_pm] = 0;
                return;
            }
            
            if (data_pm is Int64) {
                _values_pm[index_pm] = (Int64)data_pm;
                return;
            }

            Int64 value;
            if (data_pm is string) {
                try {
                    value = Int64.Parse((string)(data_pm));
                    _values_pm[index_pm] = value;
                }
                catch  {
                    // Malformed text, or text outside the Int64 range, stores zero.
                    _values_pm[index_pm] = 0;
                }
            } else {
                try {
                    // Doubles round to nearest with ties to even, so 2.5 gives 2. Values outside
                    // the Int64 range throw and store zero.
                    value = Convert.ToInt64(data_pm);
                    _values_pm[index_pm] = value;
                }
                catch  {
                    _values_pm[index_pm] = 0;
                }
            }
        }
    }
}
