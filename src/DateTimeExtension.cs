/*
 * Extension helpers that move between BCL DateTime values and NodaTime local and zoned times, do
 * calendar arithmetic on wall-clock fields, and compare, round or truncate times. Zoned arithmetic
 * takes the LocalDateTime, adds the amount there, then maps the result back into the same zone
 * leniently, so times skipped or repeated by daylight saving are resolved instead of throwing.
 * Durations and comparisons go through instants, so values in different zones are judged by the
 * moment they denote.
 */
using NodaTime;
using NodaTime.TimeZones;
using System;

namespace BRATAFEN.BL.Common.Extensions
{
    public static class DateTimeExtension
    {
        public static ZonedDateTime GetZoned(this DateTime dt, DateTimeZone tz)
        {
            // LocalDateTime.FromDateTime ignores DateTime.Kind, so the clock fields are read as
            // wall time in tz even when dt is UTC.
            return LocalDateTime.FromDateTime(dt).InZoneLeniently(tz);
        }

        public static ZonedDateTime? GetZoned(this DateTime? dt, DateTimeZone tz)
        {
            return dt == null ? (ZonedDateTime?)null : LocalDateTime.FromDateTime(dt.Value).InZoneLeniently(tz);
        }

        public static DateTimeZone GetTZ(this string timeZoneId)
        {
            // FindSystemTimeZoneById throws TimeZoneNotFoundException when the id is not known to
            // the host system.
            var tz = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            return BclDateTimeZone.FromTimeZoneInfo(tz);
        }

        public static DateTimeZone GetTZ(this TimeZoneInfo timeZone)
        {
            return BclDateTimeZone.FromTimeZoneInfo(timeZone);
        }

        public static ZonedDateTime GetZonedOrNow(this DateTime? dt, DateTimeZone tz)
        {
            // A null dt stands for the current moment in tz.
            return dt == null ? tz.GetNow() : dt.Value.GetZoned(tz);
        }

        public static ZonedDateTime GetNow(this DateTimeZone tz)
        {
            // Reads the real system clock, so results depend on when the call runs.
            return SystemClock.Instance.GetCurrentInstant().InZone(tz);
        }

        public static LocalDateTime RemoveSeconds(this LocalDateTime dt)
        {
            // Drops seconds and everything below, e.g. 10:15:42.300 becomes 10:15:00.
            return dt.Date + TimeAdjusters.TruncateToMinute(dt.TimeOfDay);
        }

        public static LocalDateTime GetNextWeekday(this LocalDateTime start, IsoDayOfWeek day)
        {
            // assumes moving forward in time (or staying the same)
            return DateAdjusters.NextOrSame(day)(start.Date) + start.TimeOfDay;
        }

        public static LocalDateTime GetNextFutureWeekday(this LocalDateTime start, LocalDateTime now, IsoDayOfWeek day)
        {
            var candidate = start.GetNextWeekday(day);
            // At most one week is added, moving a candidate that lies before now to the same
            // weekday and time a week later.
            return candidate < now ? candidate.PlusWeeks(1) : candidate;
        }

        public static LocalDateTime GetNextWorkday(this LocalDateTime dt)
        {
            // IsoDayOfWeek runs Monday = 1 to Sunday = 7, so Friday, Saturday and Sunday all jump
            // to the following Monday at the same time of day, e.g. Friday 17:00 gives Monday
            // 17:00; other days just advance one day.
            return dt.DayOfWeek >= IsoDayOfWeek.Friday ? 
                dt.Next(IsoDayOfWeek.Monday) : 
                dt.PlusDays(1);
        }

        public static ZonedDateTime PlusDays(this ZonedDateTime dt, int days)
        {
            // Adding days on the wall clock keeps the time of day across a daylight-saving change,
            // unlike adding 24-hour durations to the instant.
            var result = dt.LocalDateTime;
            result = result.PlusDays(days);
            return result.InZoneLeniently(dt.Zone);
        }

        public static ZonedDateTime PlusMonths(this ZonedDateTime dt, int months)
        {
            var result = dt.LocalDateTime;
            // LocalDateTime.PlusMonths clamps to the target month's length, e.g. 31 January plus
            // one month gives the last day of February.
            result = result.PlusMonths(months);
            return result.InZoneLeniently(dt.Zone);
        }

        public static ZonedDateTime PlusYears(this ZonedDateTime dt, int years)
        {
            var result = dt.LocalDateTime;
            result = result.PlusYears(years);
            return result.InZoneLeniently(dt.Zone);
        }

        public static ZonedDateTime Plus(this ZonedDateTime dt, Period period)
        {
            // Normalize folds weeks into days, then units are added from largest to smallest; the
            // order matters, e.g. 31 January plus one month and one day gives 28 February then 1
            // March in a non-leap year.
            period = period.Normalize();
            var result = dt.LocalDateTime;
            result = result.PlusYears(period.Years);
            result = result.PlusMonths(period.Months);
            result = result.PlusDays(period.Days);
            result = result.PlusHours(period.Hours);
            result = result.PlusMinutes(period.Minutes);
            result = result.PlusSeconds(period.Seconds);
            result = result.PlusMilliseconds(period.Milliseconds);
            return result.InZoneLeniently(dt.Zone);
        }

        // Methods of getting the time difference in decimal point format
        public static double GetFullSecondsFrom(this ZonedDateTime endDate, ZonedDateTime startDate)
        {
            // Subtracting instants makes the zones irrelevant; the result is fractional and
            // negative when endDate is earlier than startDate.
            return (endDate.ToInstant() - startDate.ToInstant()).TotalSeconds;
        }

        public static double GetFullMinutesFrom(this ZonedDateTime endDate, ZonedDateTime startDate)
        {
            return (endDate.ToInstant() - startDate.ToInstant()).TotalMinutes;
        }

        public static double GetFullHoursFrom(this ZonedDateTime endDate, ZonedDateTime startDate)
        {
            return (endDate.ToInstant() - startDate.ToInstant()).TotalHours;
        }

        public static double GetFullDaysFrom(this ZonedDateTime endDate, ZonedDateTime startDate)
        {
            return (endDate.ToInstant() - startDate.ToInstant()).TotalDays;
        }

        public static LocalDateTime SetDayUsingMonthLimit(this LocalDateTime dt, int day)
        {
            var daysInMonth = CalendarSystem.Iso.GetDaysInMonth(dt.Year, dt.Month);
            // Clamps the day to the month's length, e.g. day 31 in April gives 30 April at the
            // same time of day.
            return DateAdjusters.DayOfMonth(Math.Min(day, daysInMonth))(dt.Date) + dt.TimeOfDay;
        }

        /// <summary>
        /// Changes month without changing year
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public static LocalDateTime SetMonth(this LocalDateTime dt, int month)
        {
            // Moves by the month difference through PlusMonths, so the day is clamped the same
            // way, e.g. 31 March with month 2 gives the end of February.
            return dt.PlusMonths(month - dt.Month);
        }

        public static bool LessThan(this ZonedDateTime comparedValue, ZonedDateTime valueToCompareTo)
        {
             // The instant comparer ignores zone and calendar, so two values for the same moment
             // in different zones compare equal here.
             return ZonedDateTime.Comparer.Instant.Compare(comparedValue, valueToCompareTo) < 0;
        }

        public static bool GreaterThan(this ZonedDateTime comparedValue, ZonedDateTime valueToCompareTo)
        {
             return ZonedDateTime.Comparer.Instant.Compare(comparedValue, valueToCompareTo) > 0;
        }

        public static bool EqualTo(this ZonedDateTime comparedValue, ZonedDateTime valueToCompareTo)
        {
            return ZonedDateTime.Comparer.Instant.Compare(comparedValue, valueToCompareTo) == 0;
        }

        public static DateTimeZone CurrentServerZone
        {
            get
            {
                // Takes the system default TimeZoneInfo wrapped by NodaTime and wraps it again
                // through GetTZ.
                return BclDateTimeZone.ForSystemDefault().OriginalZone.GetTZ();
            }
        }

        public static ZonedDateTime RoundToSeconds(this ZonedDateTime dt)
        {
            // Rounds half up at 500 ms: 12:00:00.499 gives 12:00:00, 12:00:00.500 gives 12:00:01.
            return dt.Millisecond < 500 ? dt.CropToSeconds() : dt.PlusSeconds(1).CropToSeconds();
        }

        public static ZonedDateTime CropToSeconds(this ZonedDateTime dt)
        {
            return dt.PlusMilliseconds(-dt.Millisecond);
        }

        public static DateTime AddWeeks(this DateTime dt, int weekCnt)
        {
            return dt.AddDays(7 * weekCnt);
        }

        public static DateTime RemoveMiliseconds(this DateTime dt)
        {
            // Subtracts the ticks past the last whole second, i.e. Ticks modulo 10,000,000.
            return dt.AddTicks(-(dt.Ticks % TimeSpan.FromSeconds(1).Ticks));
        }

        public static DateTime RoundToSeconds(this DateTime dt)
        {
            return dt.Millisecond < 500 ? dt.RemoveMiliseconds() : dt.RemoveMiliseconds().AddSeconds(1);
        }

        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            // Steps back to the most recent startOfWeek and clears the time, e.g. Thursday (4)
            // with Monday (1) gives (4 - 1 + 7) % 7 = 3 days back; Sunday (0) gives 6 days back.
            return dt.AddDays(-((int)dt.DayOfWeek - (int)startOfWeek + 7) % 7).Date;
        }

        public static DateTime StartOfMonth(this DateTime date)
        {
            // Unlike StartOfWeek, the time of day is kept: 15 March 10:30 gives 1 March 10:30.
            return date.AddDays(-(date.Date.Day - 1));
        }
    }
}
