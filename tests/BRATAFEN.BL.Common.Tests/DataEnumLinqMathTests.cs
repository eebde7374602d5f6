/*
 * xUnit tests that pin down the behaviour of several helpers: typed DataRow reads, enum parsing,
 * DistinctBy, delimited-text conversion, TimeSpan sums, guarded division and KPI averaging. Each
 * test builds its inputs inline and asserts the results directly. No state is shared between
 * tests. The second test in each pair covers the edge cases: nulls, zero divisors and weights, bad
 * entries, and case sensitivity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;

namespace BRATAFEN.BL.Common.Extensions.Tests
{
    public class DataEnumLinqMathTests
    {
        [Fact]
        public void ReadsTypedDataRowCellsWithADefaultForDbNull()
        {
            var table = new DataTable();
            table.Columns.Add("n", typeof(int));
            table.Columns.Add("s", typeof(string));
            var full = table.Rows.Add(5, "a");
            // A row of DBNull cells: CastAs returns the supplied default (-1) for the int column,
            // and null for the string column when no default is given.
            var empty = table.Rows.Add(DBNull.Value, DBNull.Value);

            Assert.Equal(5, full.CastAs("n", -1));
            Assert.Equal("a", full.CastAs<string>("s"));
            Assert.Equal(-1, empty.CastAs("n", -1));
            Assert.Null(empty.CastAs<string>("s"));
        }

        [Fact]
        public void ParsesEnumsFromText()
        {
            // The list overload without a default drops "x", so only two values come back.
            var fromList = new List<string> { "Monday", "x", "Friday" }.StringsToEnumList<DayOfWeek>();
            var fromArray = new[] { "Tuesday", "Sunday" }.StringsToEnumList(DayOfWeek.Saturday);

            Assert.Equal(new[] { DayOfWeek.Monday, DayOfWeek.Friday }, fromList);
            Assert.Equal(new[] { DayOfWeek.Tuesday, DayOfWeek.Sunday }, fromArray);
            Assert.Equal(DayOfWeek.Thursday, "Thursday".ToEnum<DayOfWeek>());
            // DayOfWeek has seven members, and Sunday, whose numeric value is 0, is the first one
            // returned.
            Assert.Equal(7, EnumExtensions.GetEnumValues<DayOfWeek>().Count());
            Assert.Equal(DayOfWeek.Sunday, EnumExtensions.GetEnumValues<DayOfWeek>().First());
        }

        [Fact]
        public void StringsToEnumListIsCaseSensitiveAndKeepsCountWhileToEnumIgnoresCase()
        {
            // With ignoreNonParsed false, a failed entry is replaced by the default instead of
            // being removed, so the output keeps the input's length. Lowercase "monday" fails
            // here, while ToEnum accepts the same text.
            var kept = new[] { "monday", "Tuesday" }.StringsToEnumList(DayOfWeek.Saturday, ignoreNonParsed: false);

            Assert.Equal(new[] { DayOfWeek.Saturday, DayOfWeek.Tuesday }, kept);
            Assert.Equal(DayOfWeek.Monday, "monday".ToEnum(DayOfWeek.Saturday));
            Assert.Equal(DayOfWeek.Saturday, "noday".ToEnum(DayOfWeek.Saturday));
            // ToEnum falls back to the default both for an unknown name and for empty text.
            Assert.Equal(DayOfWeek.Saturday, "".ToEnum(DayOfWeek.Saturday));
        }

        [Fact]
        public void DistinctByKeepsTheFirstItemOfEachKey()
        {
            var words = new[] { "apple", "avocado", "Banana", "blueberry", "cherry" };

            // A char key is case sensitive, so 'B' and 'b' stay separate and only "avocado" is
            // dropped. With OrdinalIgnoreCase, "blueberry" also collapses into "Banana". The first
            // item seen for each key is the one kept.
            Assert.Equal(new[] { "apple", "Banana", "blueberry", "cherry" }, words.DistinctBy(w => w[0]));
            Assert.Equal(new[] { "apple", "Banana", "cherry" },
                words.DistinctBy(w => w.Substring(0, 1), StringComparer.OrdinalIgnoreCase));
        }

        [Fact]
        public void DistinctByChecksArgumentsAtCallTime()
        {
            // The result is never enumerated inside these lambdas, so DistinctBy must check the
            // source, the key selector and the comparer when it is called, not on the first
            // MoveNext.
            Assert.Throws<ArgumentNullException>(() => ((IEnumerable<string>)null).DistinctBy(s => s));
            Assert.Throws<ArgumentNullException>(() => new[] { "a" }.DistinctBy((Func<string, string>)null));
            Assert.Throws<ArgumentNullException>(() => new[] { "a" }.DistinctBy(s => s, null));
        }

        [Fact]
        public void ConvertsDelimitedListsToAndFromText()
        {
            Assert.Equal("1,2,3", new[] { 1, 2, 3 }.ToCommaSeparatedString());
            Assert.Equal("1; 2", new[] { 1, 2 }.ToCommaSeparatedString("; "));
            // Both ',' and ';' in the delimiter argument act as separators.
            Assert.Equal(new List<string> { "a", "b", "c" }, "a,b;c".ToList(",;"));
            Assert.Equal(new List<int> { 1, 22, -3 }, "1,22,-3".CommaSeparated2List());
            // Splitting on a string separator keeps the trailing empty piece after the final "::".
            Assert.Equal(new[] { "a", "b", "" }, "a::b::".Split("::"));
        }

        [Fact]
        public void ToListDropsEmptyPiecesAndOneBadEntryEmptiesCommaSeparated2List()
        {
            // ToList drops the empty pieces around the commas, leaving only "a".
            Assert.Equal(new List<string> { "a" }, ",,a,".ToList());
            // A single empty or non-numeric entry makes the whole result empty, rather than
            // returning the numbers that did parse (1 and 3).
            Assert.Empty("1,,3".CommaSeparated2List());
            Assert.Empty("1,x".CommaSeparated2List());
        }

        [Fact]
        public void SumsDurations()
        {
            var durations = new[] { TimeSpan.FromMinutes(90), TimeSpan.FromMinutes(30), TimeSpan.FromSeconds(15) };

            // 90 min + 30 min + 15 s = 2:00:15. A null source sums to TimeSpan.Zero instead of
            // throwing.
            Assert.Equal(new TimeSpan(2, 0, 15), durations.SumTimeSpans(d => d));
            Assert.Equal(TimeSpan.Zero, ((TimeSpan[])null).SumTimeSpans(d => d));
        }

        [Fact]
        public void DividesSafelyAndAveragesKpisByWeight()
        {
            var items = new List<(double? Kpi, double Weight)> { (0.8, 3), (0.6, 1) };

            Assert.Equal(2.5, 5d.SafeDivisionWhenZero(2));
            Assert.Equal(1.5, ((double?)6).SafeDivisionWhenZero(4));
            // (0.8·3 + 0.6·1) / (3 + 1) = 3.0 / 4 = 0.75. The check uses 10 decimal places because
            // the floating-point result need not be exact.
            Assert.Equal(0.75, items.AverageKpiWeightedBy(i => i.Kpi, i => i.Weight).Value, 10);
        }

        [Fact]
        public void ZeroDivisorsZeroWeightsAndMissingKpis()
        {
            var zeroWeights = new List<(double? Kpi, double Weight)> { (0.5, 0), (0.25, 0) };
            var someNull = new List<(double? Kpi, double Weight)> { (0.8, 1), (null, 1) };
            var allNull = new List<(double? Kpi, double Weight)> { (null, 1), (null, 2) };

            Assert.Equal(0, 5d.SafeDivisionWhenZero(0));
            // A zero divisor gives the fallback, which is 0 unless one is passed. A null dividend
            // also yields the fallback (7), even with a non-zero divisor.
            Assert.Equal(-1, 5d.SafeDivisionWhenZero(0, -1));
            Assert.Equal(7, ((double?)6).SafeDivisionWhenZero(0, 7));
            Assert.Equal(7, ((double?)null).SafeDivisionWhenZero(2, 7));
            // When all weights are zero, the expected result is the plain mean: (0.5 + 0.25) / 2 =
            // 0.375.
            Assert.Equal(0.375, zeroWeights.AverageKpiWeightedBy(i => i.Kpi, i => i.Weight));
            // The null KPI adds nothing to the sum, but its weight still counts: 0.8·1 / (1 + 1) =
            // 0.4, not 0.8.
            Assert.Equal(0.4, someNull.AverageKpiWeightedBy(i => i.Kpi, i => i.Weight));
            // Null, not zero, is returned when every KPI is null or the list is empty.
            Assert.Null(allNull.AverageKpiWeightedBy(i => i.Kpi, i => i.Weight));
            Assert.Null(new List<(double? Kpi, double Weight)>().AverageKpiWeightedBy(i => i.Kpi, i => i.Weight));
        }

        [Fact]
        public void ReplacesInvalidNumbers()
        {
            // NormalizeNonPositiveOrNull replaces null, negative and zero values.
            // NormalizeNegativeOrNull keeps 0 and replaces only null and negatives.
            Assert.Equal(new[] { 9d, 9d, 9d, 2d }, new double?[] { null, -1, 0, 2 }.Select(v => v.NormalizeNonPositiveOrNull(9)));
            Assert.Equal(new[] { 9d, 9d, 0d, 2d }, new double?[] { null, -1, 0, 2 }.Select(v => v.NormalizeNegativeOrNull(9)));
        }
    }
}
