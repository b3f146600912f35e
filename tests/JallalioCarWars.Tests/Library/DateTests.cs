/*
 * Checks the date formatting and parsing helpers, calendar arithmetic, DateTimeRange's year, month
 * and day split, and the humane relative-time strings against one fixed UTC instant, 2024-03-07
 * 10:47:30.
 */
namespace Jallalio.CarWars.Tests.Library;

// date and time
public class DateTests
{
    /// <summary>
    /// The Utc kind matters: ToIso8601 appends Z only for it.
    /// </summary>
    private static readonly DateTime When = new(2024, 3, 7, 10, 47, 30, DateTimeKind.Utc);

    [Fact]
    public void DatesFormatAndRoundTrip()
    {
        Assert.Equal("2024-03-07T10:47:30Z", When.ToIso8601());
        Assert.Equal("2024-03-07T10:47:30", When.AsUnspecified().ToIso8601());
        Assert.Equal("2024-03-07 10:47:30Z", When.ToSimpleIso8601());
        // The basic form round-trips through FromShortIso8601 with the Utc kind kept; a date alone
        // parses to null.
        var back = When.ToBasicIso8601().FromShortIso8601();
        Assert.Equal(When, back);
        Assert.Equal(DateTimeKind.Utc, back?.Kind);
        Assert.Null("2024-03-07".FromShortIso8601());
        Assert.Equal(When.Date, "07.03.2024".ToDateTime("dd.MM.yyyy"));

        // The date id is the date as the integer yyyyMMdd.
        Assert.Equal(20240307, When.ToDateId());
        Assert.Equal(When.Date, 20240307.ToDateTime());
    }

    [Fact]
    public void CalendarArithmetic()
    {
        // Flooring to 15 minutes turns 10:47:30 into 10:45; DateTime equality ignores Kind, so an
        // unspecified expected value still matches.
        Assert.Equal(new DateTime(2024, 3, 7, 10, 45, 0), When.Floor(TimeSpan.FromMinutes(15)));
        // One month before March 2024 ends on Feb 29, a leap day.
        Assert.Equal(new DateTime(2024, 2, 29), When.LastDayOfMonth(-1));
        // Month boundaries are counted rather than elapsed time, so Jan 31 to Feb 1 is 1 and Jan
        // 2023 to Feb 2024 is 13.
        Assert.Equal(1, new DateTime(2024, 1, 31).MonthOffset(new DateTime(2024, 2, 1)));
        Assert.Equal(13, new DateTime(2023, 1, 31).MonthOffset(new DateTime(2024, 2, 1)));
        // Offsets go by calendar date, so two days back plus 5 hours from 10:47 is still −2.
        Assert.Equal(-2, When.DayOffset(When.AddDays(-2).AddHours(5)));
        Assert.Equal(5, DayOfWeek.Wednesday.DaysUntil(DayOfWeek.Monday));
        Assert.True(new DateTime(2024, 5, 25).IsDuringUnofficalSummerTime());
        Assert.False(new DateTime(2024, 9, 3).IsDuringUnofficalSummerTime());
        Assert.True(new DateTime(2023, 12, 25).IsNercHoliday());
        // Dec 26, 2022, the Monday after a Sunday Christmas, also counts.
        Assert.True(new DateTime(2022, 12, 26).IsNercHoliday());
        Assert.Equal("Mid-2020s", When.ToDecadeStageString());
    }

    [Fact]
    public void RangesAndHumaneSpans()
    {
        // Nov 10, 2023 plus 1 year is Nov 10, 2024, plus 2 months is Jan 10, 2025, and then 26
        // days reach Feb 5.
        var range = new DateTimeRange(new DateTime(2023, 11, 10, 12, 0, 0), new DateTime(2025, 2, 5, 12, 0, 0));
        Assert.Equal((1, 2, 26), (range.Years, range.Months, range.Days));
        // The end is an hour short of 12:00, so after 11 months (Feb 7 12:00) only 28 of Feb
        // 2024's 29 days are complete.
        var early = new DateTimeRange(new DateTime(2023, 3, 7, 12, 0, 0), new DateTime(2024, 3, 7, 11, 0, 0));
        Assert.Equal((0, 11, 28), (early.Years, early.Months, early.Days));
        // Mar 15 plus 1 month is Apr 15, and 25 more days reach May 10.
        var spring = new DateTimeRange(new DateTime(2024, 3, 15), new DateTime(2024, 5, 10));
        Assert.Equal((0, 1, 25), (spring.Years, spring.Months, spring.Days));

        // Only the largest unit is written by default, so 2 h 5 min reads "2 hours ago".
        Assert.Equal("2 hours ago", When.ToRelativeHumaneString(When.AddHours(2).AddMinutes(5)));
        Assert.Equal("1 day, 2 hours ago", When.ToRelativeHumaneString(When.AddDays(1).AddHours(2), 2));
        // A reference before the date reads "now" unless preventFutureOffset is false.
        Assert.Equal("now", When.ToRelativeHumaneString(When.AddHours(-1)));
        Assert.Equal("1 hour from now", When.ToRelativeHumaneString(When.AddHours(-1), preventFutureOffset: false));
        // 32 days from Jan 31, 2024 is Mar 3: one month lands on Feb 29, and 3 days remain.
        Assert.Equal("1 month, 3 days", TimeSpan.FromDays(32).ToRelativeHumaneString(new DateTime(2024, 1, 31), 2));
        // Three minutes apart, only the minute part ":47" is written.
        Assert.Equal(":47", When.ToRelevantString(When.AddMinutes(3)));
    }
}
