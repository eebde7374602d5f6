/*
 * Sequence helpers: keeping the first element per key, joining integers and splitting delimited
 * strings, and summing durations picked from items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRATAFEN.BL.Common.Extensions
{
    public static class LinqExtensions
    {
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            // Keys are compared with the default equality comparer for TKey.
            return DistinctBy(source, keySelector, EqualityComparer<TKey>.Default);
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            // Arguments are checked outside the iterator so that bad arguments throw at the call,
            // not at the first enumeration.
            if (source == null) throw new ArgumentNullException("source");
            if (keySelector == null) throw new ArgumentNullException("keySelector");
            if (comparer == null) throw new ArgumentNullException("comparer");
            return DistinctByImpl(source, keySelector, comparer);
        }

        static IEnumerable<TSource> DistinctByImpl<TSource, TKey>(
            IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            var knownKeys = new HashSet<TKey>(comparer);
            foreach (var element in source)
            {
                // HashSet.Add returns false for a key already seen, so the first element per key
                // wins, source order is kept and evaluation is lazy.
                if (knownKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        public static string ToCommaSeparatedString(this IEnumerable<int> list, string delimiter = ",")
        {
            return String.Join(delimiter, list.Select(number => number.ToString()).ToArray());
        }

        public static List<string> ToList(this string commaSeparated, string delimiter = ",")
        {
            // Each character of delimiter is a separate separator and empty pieces are dropped, so
            // "a,,b," gives ["a", "b"].
            return commaSeparated.Split(delimiter.ToCharArray()).Where(s => !String.IsNullOrEmpty(s)).ToList();
        }

        public static TimeSpan SumTimeSpans<T>(this IEnumerable<T> list, Func<T, TimeSpan> get)
        {
            // A null list gives TimeSpan.Zero; durations are summed as double seconds.
            return TimeSpan.FromSeconds(list?.Select(get).Select(ts => ts.TotalSeconds).Sum() ?? 0d);
        }
    }
}
