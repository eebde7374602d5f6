/*
 * Shows the extension helpers at work by printing three lines: a Prague time moved one calendar
 * day across the spring DST change, day names parsed with a fallback, and an id list joined under
 * a cap.
 */
using System;
using BRATAFEN.BL.Common.Extensions;

namespace BRATAFEN.BL.Common.Example
{
    public static class Program
    {
        public static void Main()
        {
            var prague = "Europe/Prague".GetTZ();
            var start = new DateTime(2024, 3, 30, 12, 0, 0).GetZoned(prague);
            var next = start.PlusDays(1);
            Console.WriteLine($"{start} plus one day is {next}, {next.GetFullHoursFrom(start)} hours later");

            // With ignoreNonParsed false, the unparsed "noday" becomes the Sunday default, so this
            // prints Monday, Sunday, Friday.
            var days = new[] { "Monday", "noday", "Friday" }.StringsToEnumList(DayOfWeek.Sunday, ignoreNonParsed: false);
            Console.WriteLine($"Parsed days: {days.JoinStr(", ")}");

            var ids = "4,8,15,16,23,42".CommaSeparated2List();
            Console.WriteLine($"First ids: {ids.ConvertAll(i => i.ToString()).Join(", ", 3)}");
        }
    }
}
