/*
 * String helpers for joining, checking and reshaping text, for testing and splitting URLs, and for
 * parsing comma-separated integers. Loopback and machine-name checks first pass the private
 * http/https validity test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;

namespace BRATAFEN.BL.Common.Extensions
{
    public static class StringExtensions
    {
        public static string JoinOrEmpty(this IEnumerable<string> values, string separator = ",")
        {
            // A null sequence gives an empty string.
            return values == null ? string.Empty : string.Join(separator, values);
        }

        public static string Join(this IEnumerable<string> values, string separator = ",")
        {
            return string.Join(separator, values);
        }

        public static string JoinStr<T>(this IEnumerable<T> values, string separator = ",")
        {
            // Each element is converted with ToString, so a null element throws.
            return string.Join(separator, values.Select(o=>o.ToString()));
        }

        public static string Join(this IEnumerable<string> values, string separator, int maxValues = int.MaxValue)
        {
            var strValues = values.ToList();
            if (!strValues.Any()) return string.Empty;
            // Appends "..." after the first maxValues entries, e.g. five values with maxValues 3
            // give "a,b,c..."; the two-argument call binds to the overload without maxValues.
            if (strValues.Count() > maxValues) return values.Take(maxValues).Join(separator) + "...";
            return values.Join(separator);
        }

        public static string FormatWith(this string template, params string[] parameters)
        {
            return string.Format(template, parameters);
        }

        public static bool IsNumeric(this string source)
        {
            // All is true on an empty sequence, so "" counts as numeric; signs and decimal points
            // fail.
            return source.All(char.IsDigit);
        }

        public static bool IsLocalPath(this string source)
        {
            try
            {
                // Relative paths make new Uri throw, which ends up as false; a rooted path such as
                // C:\temp\a.txt is a file URI.
                return !source.StartsWith(@"http:\") && !source.StartsWith(@"https:\") && new Uri(source).IsFile;
            }
            catch
            {
                // ignored
            }
            return false;
        }

        public static bool IsUri(this string source)
        {
            if (!Uri.TryCreate(source, UriKind.Absolute, out Uri result) ||
               (result.Scheme != Uri.UriSchemeHttp && result.Scheme != Uri.UriSchemeHttps)) return false;

            return true;
        }

        public static string UppercaseFirst(this string s)
        {
            // Check for empty string.  
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            // Return char and concat substring.  
            var chars = s.ToCharArray();
            // Only the first character is upper-cased, using the current culture; the rest is
            // unchanged.
            chars[0] = char.ToUpper(chars[0]);
            return new string(chars);
        }

        public static string ToDoubleString(this string s, string language)
        {
            // The culture is created before the empty check, so an unknown language name throws
            // even for empty input.
            var ci = CultureInfo.CreateSpecificCulture(language);
            // Check for empty string.  
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            // Every "." is replaced, e.g. "1.5" with "de-DE" gives "1,5".
            s = s.Replace(".", ci.NumberFormat.NumberDecimalSeparator);
            return s;
        }

        public static string DefaultIfNullOrEmpty(this string s, string defaultValue)
        {
            return string.IsNullOrEmpty(s) ? defaultValue : s;
        }

        public static string GetParentUriString(this string url)
        {
            var uri = new Uri(url);
            var lastSegment = uri.Segments.Last();
            var path = uri.GetLeftPart(UriPartial.Path);

            // A trailing "/" segment means the address already names a directory and is returned
            // whole, without query or fragment.
            return lastSegment == "/" ? path : path.Remove(path.Length - lastSegment.Length);
        }

        public static string GetVirtualDir(this string url)
        {
            var uri = new Uri(url);

            return uri.Segments.Take(uri.Segments.Length - 1).Aggregate((all, nxt) => all + nxt).Trim('/');
        }

        /// <summary>
        /// Requires an absolute http or https URL; blank input is rejected first.
        /// </summary>
        static bool IsValidHttpUrl(this string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return false;

            Uri uri;
            // Only http and https qualify.
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)
                || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                return false;

            return true;
        }

        public static bool IsLoopback(this string url)
        {
            if (!url.IsValidHttpUrl()) return false;

            var uri = new Uri(url);

            // tests to see if the host name or Url is a loopback address
            string host = uri.Host.ToLower();
            IPAddress address;

            // && binds tighter than ||, so the host is loopback when it is "localhost" or parses
            // as a loopback IP address such as 127.0.0.1.
            if (host == "localhost" || IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address))
                return true;

            return false;
        }

        public static bool IsLocalhost(this string url)
        {
            if (!url.IsValidHttpUrl()) return false;

            if (url.IsLoopback()) return true;

            var uri = new Uri(url);
            // Compares the host with the machine name, ignoring case.
            return uri.Host.ToLower() == Environment.MachineName.ToLower();
        }

        public static string[] Split(this string input, string delimiter)
        {
            // The whole delimiter string is one separator and empty pieces are kept.
            return input.Split(new[] {delimiter}, StringSplitOptions.None);
        }

        public static List<int> CommaSeparated2List(this string input)
        {
            try
            {
                // Any entry that fails int.Parse, such as an empty piece in "1,,2", makes the
                // whole result an empty list.
                return input.Split(",").Select(s => int.Parse(s)).ToList();
            }
            catch
            {
                return new List<int>();
            }
        }
    }
}
