using System;
using DataReports;
using Xunit;

// The column stores behind the report totals (obtaDexField.Aggregate): each typed store keeps
// nulls as 0, aggregates an inclusive index range and gives null where no value exists.
public class StorageAggregateTests
{
    static readonly AggregateType[] Kinds =
    {
        AggregateType.Sum, AggregateType.Avg, AggregateType.Count, AggregateType.Min, AggregateType.Max,
        AggregateType.Var, AggregateType.VarP, AggregateType.StdDev, AggregateType.StdDevP
    };

    static DataStorage Fill(TypeCode type, params object[] values)
    {
        DataStorage s = DataStorage.GetNew(type);
        foreach (object v in values)
            s.Add(v);
        return s;
    }

    // Rows 1..4 of {9, 2, 4, null, 6, 9}: the null counts as 0, so n = 4, Σx = 12, Σx² = 56.
    // Expected in the order of Kinds. The int stores divide in int (Avg 3, Var 80/12 = 6,
    // StdDev √6 → 2); the float and double stores keep fractions.
    [Theory]
    [InlineData(TypeCode.Int32, new double[] { 12, 3, 4, 0, 6, 6, 5, 2, 2 })]
    [InlineData(TypeCode.Int16, new double[] { 12, 3, 4, 0, 6, 6, 5, 2, 2 })]
    [InlineData(TypeCode.UInt16, new double[] { 12, 3, 4, 0, 6, 6, 5, 2, 2 })]
    [InlineData(TypeCode.Single, new double[] { 12, 3, 4, 0, 6, 6.6666667, 5, 2.5819889, 2.2360680 })]
    [InlineData(TypeCode.Int64, new double[] { 12, 3, 4, 0, 6, 6.6666667, 5, 2.5819889, 2.2360680 })]
    [InlineData(TypeCode.UInt32, new double[] { 12, 3, 4, 0, 6, 6.6666667, 5, 2.5819889, 2.2360680 })]
    [InlineData(TypeCode.UInt64, new double[] { 12, 3, 4, 0, 6, 6.6666667, 5, 2.5819889, 2.2360680 })]
    [InlineData(TypeCode.Double, new double[] { 12, 3, 4, 0, 6, 6.6666667, 5, 2.5819889, 2.2360680 })]
    [InlineData(TypeCode.Decimal, new double[] { 12, 3, 4, 0, 6, 6.6666667, 5, 2.5819889, 2.2360680 })]
    public void Aggregates_a_range_with_nulls_as_zero(TypeCode type, double[] expected)
    {
        object[] values = { 9, 2, 4, null, 6, 9 };
        for (int i = 0; i < values.Length; i++)
            if (values[i] != null)
                values[i] = Convert.ChangeType(values[i], type);
        DataStorage s = Fill(type, values);

        for (int k = 0; k < Kinds.Length; k++)
        {
            object r = s.Aggregate(1, 4, Kinds[k]);
            Assert.True(r != null, type + " " + Kinds[k] + " gave null");
            Assert.True(Math.Abs(expected[k] - Convert.ToDouble(r)) < 1e-5, type + " " + Kinds[k] + " gave " + r);
        }
    }

    // Statistics of ordinary amounts: the sums of squares leave the range of an int (the int
    // stores) or the precision of a float long before the results do. Values start,
    // start + step, ... (count of them).
    [Theory]
    [InlineData(TypeCode.Int32, 0, 1000, 100, 841666666, 29011, 833250000, 28866)]
    [InlineData(TypeCode.Int64, 10000, 1, 3, 1, 1, 0.6666667, 0.8164966)]
    public void Statistics_of_large_values(TypeCode type, int start, int step, int count, double var, double stdDev, double varP, double stdDevP)
    {
        DataStorage s = DataStorage.GetNew(type);
        for (int i = 0; i < count; i++)
            s.Add(Convert.ChangeType(start + i * step, type));

        Assert.Equal(var, Convert.ToDouble(s.Aggregate(0, count - 1, AggregateType.Var)), 5);
        Assert.Equal(stdDev, Convert.ToDouble(s.Aggregate(0, count - 1, AggregateType.StdDev)), 5);
        Assert.Equal(varP, Convert.ToDouble(s.Aggregate(0, count - 1, AggregateType.VarP)), 5);
        Assert.Equal(stdDevP, Convert.ToDouble(s.Aggregate(0, count - 1, AggregateType.StdDevP)), 5);
    }

    // One record has no spread: the statistics give null, and an empty (reversed) range has no
    // Min or Max, while its Sum stays 0.
    [Theory]
    [InlineData(TypeCode.Int32)]
    [InlineData(TypeCode.Single)]
    [InlineData(TypeCode.Double)]
    [InlineData(TypeCode.Decimal)]
    public void Single_record_and_empty_range(TypeCode type)
    {
        DataStorage s = Fill(type, Convert.ChangeType(5, type), Convert.ChangeType(7, type));

        foreach (AggregateType k in new[] { AggregateType.Var, AggregateType.VarP, AggregateType.StdDev, AggregateType.StdDevP })
            Assert.Null(s.Aggregate(1, 1, k));
        Assert.Null(s.Aggregate(1, 0, AggregateType.Min));
        Assert.Null(s.Aggregate(1, 0, AggregateType.Max));
        Assert.Equal(0.0, Convert.ToDouble(s.Aggregate(1, 0, AggregateType.Sum)));
        Assert.Null(s.Aggregate(0, 1, AggregateType.None));
    }

    // Text and dates go to the object store: Count skips nulls, nothing else is computed.
    [Fact]
    public void Object_store_counts_non_null_values_only()
    {
        DataStorage s = Fill(TypeCode.String, "a", null, DBNull.Value, "b");

        Assert.Equal(2, s.Aggregate(0, 3, AggregateType.Count));
        Assert.Null(s.Aggregate(0, 3, AggregateType.Sum));
    }

    // Values of another type are converted on the way in; text that does not parse or does not
    // fit the column type is stored as 0. 64-bit and unsigned 32-bit values keep every digit.
    [Theory]
    [InlineData(TypeCode.Int32, 2.5, 2.0)]
    [InlineData(TypeCode.Int32, "12", 12.0)]
    [InlineData(TypeCode.Int32, "x", 0.0)]
    [InlineData(TypeCode.Int16, (short)7, 7.0)]
    [InlineData(TypeCode.Int16, "40000", 0.0)]
    [InlineData(TypeCode.UInt16, (ushort)7, 7.0)]
    [InlineData(TypeCode.UInt16, -3, 0.0)]
    [InlineData(TypeCode.Int64, 7L, 7.0)]
    [InlineData(TypeCode.Int64, 16777217L, 16777217.0)]
    [InlineData(TypeCode.UInt32, 7u, 7.0)]
    [InlineData(TypeCode.UInt32, 16777217u, 16777217.0)]
    [InlineData(TypeCode.UInt32, "-1", 0.0)]
    [InlineData(TypeCode.UInt64, 7ul, 7.0)]
    [InlineData(TypeCode.UInt64, 16777217ul, 16777217.0)]
    [InlineData(TypeCode.UInt64, -7, 0.0)]
    [InlineData(TypeCode.Single, "-3", -3.0)]
    [InlineData(TypeCode.Double, 7, 7.0)]
    [InlineData(TypeCode.Decimal, "x", 0.0)]
    public void Converts_values_on_insert(TypeCode type, object value, double stored)
    {
        DataStorage s = Fill(type, value);

        Assert.Equal(stored, Convert.ToDouble(s.Aggregate(0, 0, AggregateType.Sum)));
    }

    // Past the first 500 slots the store grows and keeps what it holds; Update overwrites the
    // last record instead of adding one.
    [Fact]
    public void Grows_and_updates_the_last_record()
    {
        DataStorage s = DataStorage.GetNew(TypeCode.Int32);
        for (int i = 1; i <= 1200; i++)
            s.Add(i);
        s.Update(0);

        Assert.Equal(1200, s.Size);
        Assert.Equal(1199 * 1200 / 2, s.Aggregate(0, 1199, AggregateType.Sum));
        Assert.Equal(1199, s.Aggregate(0, 1199, AggregateType.Max));
    }
}
