using System;

namespace DataReports
{
    internal class UInt32Storage : DecimalStorage 
    {
        internal UInt32Storage()
        {
        }

        internal UInt32Storage(int capacity_pm) : base(capacity_pm)
        {
        }

        protected override void Insert_pm(int index_pm, object data_pm)
        {
            // Missing values become zero, so they cannot be told apart from a stored 0.
            if (data_pm == null || data_pm == DBNull.Value) {
                _values_pm[index_pm] = 0;
                return;
            }
            
            if (data_pm is UInt32) {
                _values_pm[index_pm] = (UInt32)data_pm;
                return;
            }

            UInt32 value;
            if (data_pm is string) {
                try {
                    value = UInt32.Parse((string)(data_pm));
                    _values_pm[index_pm] = value;
                }
                catch  {
                    // Malformed or out-of-range text, such as "-1" or "4294967296", stores zero.
                    _values_pm[index_pm] = 0;
                }
            } else {
                try {
                    // Doubles round to nearest with ties to even, so 2.5 gives 2. Negative numbers
                    // throw and store zero.
                    value = Convert.ToUInt32(data_pm);
                    _values_pm[index_pm] = value;
                }
                catch  {
                    _values_pm[index_pm] = 0;
                }
            }
        }
    }
}
