/*
 * Converts strings to enum values, either singly with a fallback or as a list where unparsable
 * entries are dropped or replaced by a default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRATAFEN.BL.Common.Extensions
{
    public static class EnumExtensions
    {
        public static IEnumerable<T> StringsToEnumList<T>(this IEnumerable<string> list, T defaultValue = default(T), bool ignoreNonParsed = true)
            where T : struct, IConvertible
        {
            // Materializes the sequence and delegates to the array overload.
            return list.ToArray().StringsToEnumList(defaultValue, ignoreNonParsed);
        }

        public static IEnumerable<T> StringsToEnumList<T>(this string[] list, T defaultValue, bool ignoreNonParsed = true)
            where T : struct, IConvertible
        {
            var evalList = list.Select(c =>
            {
                // Case-sensitive here, while ToEnum ignores case; Enum.TryParse also accepts
                // numeric strings.
                var wasParsed = Enum.TryParse(c, out T asT);
                return Tuple.Create(wasParsed, wasParsed ? asT : defaultValue);
            });

            if (ignoreNonParsed)
                evalList = evalList.Where(t => t.Item1);
            return evalList.Select(t => t.Item2).ToList();
        }

        public static IEnumerable<T> GetEnumValues<T>() where T : struct, IConvertible
        {
            return Enum.GetValues(typeof(T)).OfType<T>();
        }

        public static T ToEnum<T>(this string value, T defaultValue = default(T))
            where T : struct, IConvertible
        {
            if (string.IsNullOrEmpty(value)) return defaultValue;

            // A null or empty value, or any text that does not parse ignoring case, yields
            // defaultValue.
            if (!Enum.TryParse(value, true, out T result)) return defaultValue;

            return result;
        }
    }
}
