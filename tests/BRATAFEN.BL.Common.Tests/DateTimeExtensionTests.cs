/*
 * xUnit tests for the date-time helpers, built mostly on NodaTime. They cover zone lookup, placing
 * DateTime values in a zone, weekday and month adjustments, calendar arithmetic, elapsed-time
 * measures, instant comparison and second rounding. All zoned tests share one Prague zone,
 * resolved once, and the At builder. Several cases sit on the DST gap and overlap, month ends and
 * leap years, where calendar and elapsed-time results differ.
 */
using System;
using NodaTime;
using Xunit;

namespace BRATAFEN.BL.Common.Extensions.Tests
{
    public class DateTimeExtensionTests
    {
        static readonly DateTimeZone Prague = "Europe/Prague".GetTZ();

        /// <summary>
        /// InZoneStrictly throws for a local time in a DST gap or overlap, so At is only used for
        /// unambiguous wall-clock times. The DST edge cases go through GetZoned instead.
        /// </summary>
        static ZonedDateTime At(int y, int mo, int d, int h, int mi = 0, int s = 0, int ms = 0) =>
            new LocalDateTime(y, mo, d, h, mi, s, ms).InZoneStrictly(Prague);

        [Fact]
        public void FindsTimeZones()
        {
            var newYork = TimeZoneInfo.FindSystemTimeZoneById("America/New_York").GetTZ();
            var winter = Instant.FromUtc(2024, 1, 15, 12, 0);
            // The winter and summer instants check that the returned zones follow DST: Prague is
            // +1 in winter and +2 in summer, and New York is -4 in summer.
            var summer = Instant.FromUtc(2024, 7, 15, 12, 0);

            Assert.Equal("Europe/Prague", Prague.Id);
            Assert.Equal(Offset.FromHours(1), Prague.GetUtcOffset(winter));
            Assert.Equal(Offset.FromHours(2), Prague.GetUtcOffset(summer));
            Assert.Equal(Offset.FromHours(-4), newYork.GetUtcOffset(summer));
            // CurrentServerZone must match the machine's TimeZoneInfo.Local by id.
            Assert.Equal(TimeZoneInfo.Local.Id, DateTimeExtension.CurrentServerZone.Id);
        }

        [Fact]
        public void PlacesDateTimesAndNowInAZone()
        {
            var dt = new DateTime(2024, 6, 12, 10, 30, 0);
            DateTime? none = null;
            // Now-based results are checked by bracketing them between two clock reads, since no
            // fixed instant can be compared.
            var before = SystemClock.Instance.GetCurrentInstant();
            var now = Prague.GetNow();
            var nowFromNull = none.GetZonedOrNow(Prague);
            var after = SystemClock.Instance.GetCurrentInstant();

            Assert.Equal(At(2024, 6, 12, 10, 30), dt.GetZoned(Prague));
            Assert.Equal(At(2024, 1, 2, 3), ((DateTime?)new DateTime(2024, 1, 2, 3, 0, 0)).GetZoned(Prague));
            Assert.Null(none.GetZoned(Prague));
            // GetZonedOrNow uses the given value when one is present and the current instant only
            // for null.
            Assert.Equal(At(2024, 6, 12, 10, 30), ((DateTime?)dt).GetZonedOrNow(Prague));
            foreach (var zoned in new[] { now, nowFromNull })
            {
                Assert.Equal(Prague, zoned.Zone);
                Assert.InRange(zoned.ToInstant(), before, after);
            }
        }

        [Fact]
        public void GetZonedShiftsGapTimesForwardAndTakesEarlierAmbiguousOffset()
        {
            // The local 02:30 doesn't exist on the spring-forward day, so GetZoned moves it
            // forward by the gap to 03:30 at +2. On the autumn day 02:30 occurs twice, and
            // GetZoned takes the earlier occurrence, which still has the summer +2 offset.
            var gap = new DateTime(2024, 3, 31, 2, 30, 0).GetZoned(Prague);
            var ambiguous = new DateTime(2024, 10, 27, 2, 30, 0).GetZoned(Prague);

            Assert.Equal(new LocalDateTime(2024, 3, 31, 3, 30), gap.LocalDateTime);
            Assert.Equal(Offset.FromHours(2), gap.Offset);
            Assert.Equal(new LocalDateTime(2024, 10, 27, 2, 30), ambiguous.LocalDateTime);
            Assert.Equal(Offset.FromHours(2), ambiguous.Offset);
        }

        [Fact]
        public void AdjustsLocalDateTimes()
        {
            // A Wednesday. Each result keeps its 10:45:30 time of day, except the seconds helper.
            var wednesday = new LocalDateTime(2024, 6, 12, 10, 45, 30);

            Assert.Equal(new LocalDateTime(2024, 6, 12, 10, 45), wednesday.RemoveSeconds());
            Assert.Equal(new LocalDateTime(2024, 6, 14, 10, 45, 30), wednesday.GetNextWeekday(IsoDayOfWeek.Friday));
            // GetNextWeekday returns the input itself when it already falls on the requested day,
            // not a week later.
            Assert.Equal(wednesday, wednesday.GetNextWeekday(IsoDayOfWeek.Wednesday));
            Assert.Equal(new LocalDateTime(2024, 6, 13, 10, 45, 30), wednesday.GetNextWorkday());
            // When now equals the start, this gives the coming Monday, five days on.
            Assert.Equal(new LocalDateTime(2024, 6, 17, 10, 45, 30),
                wednesday.GetNextFutureWeekday(wednesday, IsoDayOfWeek.Monday));
            // SetDayUsingMonthLimit changes only the day, keeping the month and the time.
            Assert.Equal(new LocalDateTime(2024, 6, 20, 10, 45, 30), wednesday.SetDayUsingMonthLimit(20));
            Assert.Equal(new LocalDateTime(2024, 2, 12, 10, 45, 30), wednesday.SetMonth(2));
        }

        [Fact]
        public void GetNextFutureWeekdayMovesAWeekOnlyWhenTheCandidateIsBeforeNow()
        {
            var monday8 = new LocalDateTime(2024, 6, 10, 8, 0);

            // The Monday at 08:00 is returned unchanged when it isn't earlier than now, and moved
            // one week on when now is an hour later.
            Assert.Equal(monday8.PlusWeeks(1), monday8.GetNextFutureWeekday(monday8.PlusHours(1), IsoDayOfWeek.Monday));
            Assert.Equal(monday8, monday8.GetNextFutureWeekday(monday8.PlusHours(-1), IsoDayOfWeek.Monday));
        }

        [Fact]
        public void GetNextWorkdayMovesFridayToSundayToMonday()
        {
            var monday = new LocalDateTime(2024, 6, 17, 7, 15);

            // Friday, Saturday and Sunday all map to the following Monday at the same time, so
            // Friday skips the weekend instead of landing on Saturday.
            for (var day = 14; day <= 16; day++)
                Assert.Equal(monday, new LocalDateTime(2024, 6, day, 7, 15).GetNextWorkday());
        }

        [Fact]
        public void SetDayAndSetMonthClampToTheMonthLengthInTheSameYear()
        {
            var april = new LocalDateTime(2024, 4, 10, 9, 0);
            var march31 = new LocalDateTime(2023, 3, 31, 9, 0);

            // Day 31 in a 30-day April is clamped to 30, and moving a 31st to February of the
            // non-leap 2023 gives the 28th. The year stays the same, including for month 12.
            Assert.Equal(new LocalDateTime(2024, 4, 30, 9, 0), april.SetDayUsingMonthLimit(31));
            Assert.Equal(new LocalDateTime(2023, 2, 28, 9, 0), march31.SetMonth(2));
            Assert.Equal(new LocalDateTime(2023, 12, 31, 9, 0), march31.SetMonth(12));
        }

        [Fact]
        public void DoesCalendarArithmeticOnZonedTimes()
        {
            var jan31 = At(2024, 1, 31, 10);

            // Adding a month to a 31st clamps to the last day of the shorter month, and adding a
            // year to a leap day clamps to the 28th.
            Assert.Equal(At(2024, 2, 3, 10), jan31.PlusDays(3));
            Assert.Equal(At(2024, 2, 29, 10), jan31.PlusMonths(1));
            Assert.Equal(At(2025, 2, 28, 10), At(2024, 2, 29, 10).PlusYears(1));
            // The year is applied before the days: one year on gives the next 31 January, and 30
            // days from there cross a 28-day February to reach 2 March. The extra hour and a half
            // then give 11:30.
            Assert.Equal(At(2025, 3, 2, 11, 30), jan31.Plus(new PeriodBuilder { Years = 1, Days = 30, Hours = 1, Minutes = 30 }.Build()));
        }

        [Fact]
        public void PlusDaysAcrossDstKeepsWallClockWhileHoursCountElapsedTime()
        {
            // PlusDays works on the local calendar, so noon stays noon across the spring change.
            // The offset moves from +1 to +2, and only 23 hours actually elapse.
            var start = At(2024, 3, 30, 12);
            var next = start.PlusDays(1);

            Assert.Equal(new LocalDateTime(2024, 3, 31, 12, 0), next.LocalDateTime);
            Assert.Equal(Offset.FromHours(2), next.Offset);
            Assert.Equal(23, next.GetFullHoursFrom(start));
        }

        [Fact]
        public void PlusPeriodAppliesMonthsBeforeDaysAtAMonthEnd()
        {
            var period = new PeriodBuilder { Months = 1, Days = 1 }.Build();

            // Months are added before days: 30 January plus a month clamps to 28 February, and one
            // more day gives 1 March. Adding the day first would end on 28 February.
            Assert.Equal(At(2023, 3, 1, 8), At(2023, 1, 30, 8).Plus(period));
        }

        [Fact]
        public void MeasuresElapsedTime()
        {
            var start = At(2024, 6, 12, 10);
            var end = start.PlusMinutes(90);

            // Each result is the elapsed time in its unit as a fraction: 90 minutes is 5400 s, 1.5
            // h, and 90/1440 = 0.0625 days.
            Assert.Equal(5400, end.GetFullSecondsFrom(start));
            Assert.Equal(90, end.GetFullMinutesFrom(start));
            Assert.Equal(1.5, end.GetFullHoursFrom(start));
            Assert.Equal(0.0625, end.GetFullDaysFrom(start));
        }

        [Fact]
        public void ComparesZonedTimesByInstant()
        {
            var prague = At(2024, 6, 12, 12);
            // Noon in Prague (+2) and 11:00 in London (+1) are the same instant, so the
            // comparisons ignore zone and local time.
            var london = new LocalDateTime(2024, 6, 12, 11, 0).InZoneStrictly("Europe/London".GetTZ());
            var later = prague.PlusMinutes(1);

            Assert.True(prague.EqualTo(london));
            Assert.False(prague.LessThan(london));
            Assert.False(prague.GreaterThan(london));
            Assert.True(london.LessThan(later));
            Assert.True(later.GreaterThan(london));
        }

        [Fact]
        public void RoundsAndCropsToWholeSecondsHalfUp()
        {
            // 5,001,234 ticks is just over 0.5 s. RemoveMiliseconds drops it, while RoundToSeconds
            // rounds up; one millisecond less (about 0.499 s) rounds down.
            var subSecond = new DateTime(2024, 6, 12, 12, 0, 0).AddTicks(5_001_234);

            // Exactly 500 ms rounds up and 499 ms rounds down. CropToSeconds truncates, so 59.999
            // s becomes 59 s.
            Assert.Equal(At(2024, 6, 12, 12), At(2024, 6, 12, 12, 0, 0, 499).RoundToSeconds());
            Assert.Equal(At(2024, 6, 12, 12, 0, 1), At(2024, 6, 12, 12, 0, 0, 500).RoundToSeconds());
            Assert.Equal(At(2024, 6, 12, 12, 0, 59), At(2024, 6, 12, 12, 0, 59, 999).CropToSeconds());
            Assert.Equal(new DateTime(2024, 6, 12, 12, 0, 0), subSecond.RemoveMiliseconds());
            Assert.Equal(new DateTime(2024, 6, 12, 12, 0, 1), subSecond.RoundToSeconds());
            Assert.Equal(new DateTime(2024, 6, 12, 12, 0, 0), subSecond.AddMilliseconds(-1).RoundToSeconds());
        }

        [Fact]
        public void FindsWeeksAndMonthStarts()
        {
            var wednesday = new DateTime(2024, 6, 12, 15, 20, 0);
            var sunday = new DateTime(2024, 6, 16, 8, 0, 0);

            Assert.Equal(new DateTime(2024, 6, 26, 15, 20, 0), wednesday.AddWeeks(2));
            // With Monday as the first day, both Wednesday and the following Sunday map to
            // midnight of that week's Monday. StartOfMonth keeps the time of day instead.
            Assert.Equal(new DateTime(2024, 6, 10), wednesday.StartOfWeek(DayOfWeek.Monday));
            Assert.Equal(new DateTime(2024, 6, 10), sunday.StartOfWeek(DayOfWeek.Monday));
            Assert.Equal(new DateTime(2024, 6, 1, 15, 20, 0), wednesday.StartOfMonth());
        }
    }
}
