/*
 * Extension methods for DateTime, TimeSpan, DayOfWeek and integer years that turn dates into
 * compact integer ids and back, write and read fixed-pattern strings, snap values to calendar or
 * interval boundaries, and render text meant for people. The relative-text helpers share one path:
 * the DateTime overloads fill a missing origin through Nowify, take the signed gap, and hand its
 * size to the TimeSpan formatter, which walks units from years down to milliseconds. The holiday,
 * summer and random-day helpers build on DaysUntil, DayOffset and FirstDayOfMonth. Pattern-based
 * formatters call ToString with no provider, so the current culture supplies month names and
 * calendar.
 */
using System.Globalization;

namespace Jallalio;

public static class DateTimeUtility
{
    /// <summary>
    /// Adds raw tick counts as long values, so an empty sequence yields TimeSpan.Zero and a total
    /// beyond the Int64 range throws OverflowException from Enumerable.Sum.
    /// </summary>
    public static TimeSpan Sum(this IEnumerable<TimeSpan> @this)
    {
        return TimeSpan.FromTicks(@this.Select(o => o.Ticks).Sum());
    }

    /// <summary>
    /// A null provider means the current culture, and with no styles the result has Kind
    /// Unspecified; a null input or any mismatch with the exact pattern gives null instead of an
    /// exception.
    /// </summary>
    public static DateTime? ToDateTime(this string @this, string format)
    {
        if (!DateTime.TryParseExact(@this, format, null, DateTimeStyles.None, out var value)) {
            return null;
        }

        return value;
    }

    /// <summary>
    /// Packs the date as yyyymmdd and drops time and Kind: year 2024, month 3, day 5 gives
    /// 20240305. Ids sort in the same order as the dates they encode.
    /// </summary>
    public static int ToDateId(this DateTime @this)
    {
        return @this.Year * 10000 + @this.Month * 100 + @this.Day;
    }

    /// <summary>
    /// Same packing without the year, so month 12 day 25 gives 1225; ids compare correctly only
    /// within one year.
    /// </summary>
    public static int ToMonthDayId(this DateTime @this)
    {
        return @this.Month * 100 + @this.Day;
    }

    public static int? ToDateId(this DateTime? @this)
    {
        return @this == null ? (int?)null : @this.Value.ToDateId();
    }

    /// <summary>
    /// Reverses ToDateId: 20240305 / 10000 = 2024, (20240305 % 10000) / 100 = 3, 20240305 % 100 =
    /// 5. Parts that are not a real date, such as month 13 or day 0, make the DateTime constructor
    /// throw ArgumentOutOfRangeException; the result is at midnight with Kind Unspecified.
    /// </summary>
    public static DateTime ToDateTime(this int @this)
    {
        return new DateTime(@this / 10000, (@this % 10000) / 100, @this % 100);
    }

    public static DateTime? ToDateTime(this int? @this)
    {
        return @this == null ? (DateTime?)null : @this.Value.ToDateTime();
    }

    /// <summary>
    /// Quoted separators are written literally, so ':' stays a colon rather than the culture's time
    /// separator; the seven 'f' digits carry the full tick resolution.
    /// </summary>
    public static string FullPrecisionFormat => "yyyy'-'MM'-'dd' 'HH':'mm':'ss'.'fffffff";
    public static string Iso8601LocalFormat => "yyyy'-'MM'-'dd'T'HH':'mm':'ss";
    public static string Iso8601UtcFormat => "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";

    /// <summary>
    /// Removes the tick remainder, so boundaries are counted from DateTime.MinValue; for intervals
    /// that divide a day evenly this aligns to midnight, e.g. 10:47 floored by 15 minutes gives
    /// 10:45. Kind is kept, and a zero interval throws DivideByZeroException.
    /// </summary>
    public static DateTime Floor(this DateTime @this, TimeSpan interval)
    {
        return @this - @this.Mod(interval);
    }

    /// <summary>
    /// The remainder keeps the sign of the dividend, so a negative span moves toward zero: -10
    /// minutes floored by 15 minutes gives -10 - (-10) = zero.
    /// </summary>
    public static TimeSpan Floor(this TimeSpan @this, TimeSpan interval)
    {
        return @this - @this.Mod(interval);
    }

    public static TimeSpan Mod(this DateTime @this, TimeSpan value)
    {
        return new TimeSpan(@this.Ticks % value.Ticks);
    }

    public static TimeSpan Mod(this TimeSpan @this, TimeSpan value)
    {
        return new TimeSpan(@this.Ticks % value.Ticks);
    }

    /// <summary>
    /// Rebuilding from year and month drops the time and sets Kind to Unspecified; offset then
    /// moves whole months, so -1 gives the first day of the previous month.
    /// </summary>
    public static DateTime FirstDayOfMonth(this DateTime @this, int offset = 0)
    {
        return new DateTime(@this.Year, @this.Month, 1).AddMonths(offset);
    }

    /// <summary>
    /// Stepping back one day from the first of the following month handles 28-, 29-, 30- and 31-day
    /// months alike; the result is at midnight.
    /// </summary>
    public static DateTime LastDayOfMonth(this DateTime @this, int offset = 0)
    {
        return @this.FirstDayOfMonth(offset + 1).AddDays(-1);
    }

    /// <summary>
    /// Always December 31 at midnight, with offset shifting whole years.
    /// </summary>
    public static DateTime LastDayOfYear(this DateTime @this, int offset = 0)
    {
        return new DateTime(@this.Year, 12, 31).AddYears(offset);
    }

    /// <summary>
    /// Date zeroes the time but keeps Kind; offset counts whole days.
    /// </summary>
    public static DateTime StartOfDay(this DateTime @this, int offset = 0)
    {
        return @this.Date.AddDays(offset);
    }

    /// <summary>
    /// Counts month boundaries and ignores days: November of year Y to February of Y+1 gives 12 -
    /// (11 - 2) = 3. The result is negative when value is earlier.
    /// </summary>
    public static int MonthOffset(this DateTime @this, DateTime value)
    {
        return (value.Year - @this.Year) * 12 - (@this.Month - value.Month);
    }

    /// <summary>
    /// Both sides are cut to midnight, so the time of day never changes the whole-day count; it is
    /// negative when value is earlier, and Kind is not considered.
    /// </summary>
    public static int DayOffset(this DateTime @this, DateTime value)
    {
        return (int)(value.Date - @this.Date).TotalDays;
    }

    public static DateTime Min(this DateTime @this, DateTime value)
    {
        return @this < value ? @this : value;
    }

    public static DateTime Max(this DateTime @this, DateTime value)
    {
        return @this > value ? @this : value;
    }

    public static TimeSpan Max(this TimeSpan @this, TimeSpan interval)
    {
        return @this > interval ? @this : interval;
    }

    /// <summary>
    /// With no precision the full yyyy-MM-dd pattern is used; Year or Month precision shortens it
    /// to yyyy or yyyy-MM.
    /// </summary>
    public static string ToDateIso8601(this DateTime @this, DateTimePrecision? precision = null)
    {
        return @this.ToString(precision?.ToFormatStringDateIso8601() ?? "yyyy-MM-dd");
    }

    /// <summary>
    /// Any precision other than Year or Month falls back to the full date pattern.
    /// </summary>
    public static string ToFormatStringDateIso8601(this DateTimePrecision @this)
    {
        switch (@this) {
            case DateTimePrecision.Year: return "yyyy";
            case DateTimePrecision.Month: return "yyyy-MM";
        }
        return "yyyy-MM-dd";
    }

    /// <summary>
    /// "D" is the current culture's long date pattern; the quoted 'Circa' is printed literally
    /// before the year.
    /// </summary>
    public static string ToFormatStringDateLong(this DateTimePrecision @this)
    {
        switch (@this) {
            case DateTimePrecision.Year: return "'Circa' yyyy";
            case DateTimePrecision.Month: return "MMMM yyyy";
        }
        return "D";
    }

    /// <summary>
    /// SpecifyKind only relabels Kind and leaves the clock value unchanged, unlike ToUniversalTime.
    /// </summary>
    public static DateTime AsUtc(this DateTime @this)
    {
        return DateTime.SpecifyKind(@this, DateTimeKind.Utc);
    }

    public static DateTime AsUnspecified(this DateTime @this)
    {
        return DateTime.SpecifyKind(@this, DateTimeKind.Unspecified);
    }

    /// <summary>
    /// ToLocalTime treats an Unspecified value as UTC before converting, and its result is Local,
    /// so the suffix always comes from the local-zone branch of ToTimeZoneAbbreviation.
    /// </summary>
    public static string ToAppLocalString(this DateTime @this)
    {
        return @this.ToLocalTime().X(o => $"{o:dd-MMM-yyyy, h:mm:ss tt}{o.ToTimeZoneAbbreviation()?.Prepend(" ")}");
    }

    /// <summary>
    /// Utc values give "UTC" and Unspecified values give null. Local values take the local zone's
    /// daylight or standard name and keep only its capital letters, so "Pacific Standard Time"
    /// becomes "PST"; a name without capitals gives an empty string.
    /// </summary>
    public static string ToTimeZoneAbbreviation(this DateTime @this)
    {
        switch (@this.Kind) {
            case DateTimeKind.Utc: return "UTC";
            case DateTimeKind.Unspecified: return null;
        }
        var zone = TimeZoneInfo.Local;
        var name = zone.IsDaylightSavingTime(@this) ? zone.DaylightName ?? zone.StandardName : zone.StandardName;
        var result = name?.Where(c => char.IsUpper(c)).ToArray() ?? [];
        return new string(result);
    }

    ///
    /// Convert to formatted time string using UTC if DateTime.Kind == Utc else Local time
    ///
    public static string ToIso8601(this DateTime @this)
    {
        // The stored clock value is printed as is, with no conversion; Local and Unspecified
        // values carry no offset, so the zone cannot be recovered from the text.
        return @this.ToString(@this.Kind == DateTimeKind.Utc ? "yyyy-MM-dd'T'HH:mm:ss'Z'" : "yyyy-MM-dd'T'HH:mm:ss");
    }

    public static string ToSimpleIso8601(this DateTime @this)
    {
        return @this.ToString(@this.Kind == DateTimeKind.Utc ? "yyyy-MM-dd HH:mm:ss'Z'" : "yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// Only the Utc form of this output, ending in Z, can be read back by FromShortIso8601.
    /// </summary>
    public static string ToBasicIso8601(this DateTime @this)
    {
        return @this.ToString(@this.Kind == DateTimeKind.Utc ? "yyyyMMddHHmmss'Z'" : "yyyyMMddHHmmss");
    }

    /// <summary>
    /// The styles read the text as UTC and return it with Kind Utc; text without the trailing Z, or
    /// null, returns null.
    /// </summary>
    public static DateTime? FromShortIso8601(this string @this)
    {
        if (!DateTime.TryParseExact(@this, "yyyyMMddHHmmss'Z'", null, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var value)) {
            return null;
        }
        return value;
    }

    /// <summary>
    /// A missing origin becomes the current time on the clock matching the target's Kind: Utc uses
    /// UtcNow, Local uses Now, and Unspecified uses Now unless unspecifiedKind is Utc. Callers here
    /// pass only kind, so Unspecified follows the local clock.
    /// </summary>
    private static DateTime Nowify(this DateTime? @this, DateTimeKind kind, DateTimeKind unspecifiedKind = DateTimeKind.Local)
    {
        return @this ?? (kind == DateTimeKind.Utc || (kind == DateTimeKind.Unspecified && unspecifiedKind == DateTimeKind.Utc) ? DateTime.UtcNow : DateTime.Now);
    }

    ///
    /// Convert to formatted relevant time string.
    ///
    /// :mm if same date and hour
    /// HH:mm if same date
    /// dd HH:mm if same month but not same date
    /// MM-dd HH:mm if same year but not same month
    /// yyyy-MM-dd HH:mm otherwise
    ///
    public static string ToRelevantString(this DateTime @this, DateTime? origin = null)
    {
        // With an origin of 14:05 on the same day, 14:30 prints ":30" and 09:30 prints "09:30"; a
        // time in an earlier year prints the full date.
        var actualOrigin = origin.Nowify(@this.Kind);
        return @this.ToString(@this.Date == actualOrigin.Date ?
                                  (@this.Hour == actualOrigin.Hour ? ":mm" : "HH:mm") :
                                     (@this.Year == actualOrigin.Year ?
                                        (@this.Month == actualOrigin.Month ? "dd HH:mm" : "MM-dd HH:mm") :
                                        "yyyy-MM-dd HH:mm"));
    }

    ///
    /// Return this time as a humane time span presuming a default origin = DateTime.Now
    /// If preventFutureOffset = true, will return "now" for future date times
    ///
    public static string ToRelativeHumaneString(this DateTime @this, DateTime? origin = null, int detailDepth = 1, bool preventFutureOffset = true)
    {
        var actualOrigin = origin.Nowify(@this.Kind);
        var ts = @this - actualOrigin;
        // Equal times return before any formatting.
        if (ts == TimeSpan.Zero) {
            return "now";
        }
        var isFuture = ts > TimeSpan.Zero;
        // When preventFutureOffset is true, every future time reports "now", so "from now" can
        // only appear when it is false.
        if (preventFutureOffset && isFuture ) {
            return "now";
        }
        // For a past time, this value plus the gap's size lands exactly on the origin, so the
        // calendar range covers the elapsed period. A null result, meaning no unit was printed,
        // becomes "a moment".
        var result = ts.ToRelativeHumaneString(@this, detailDepth, preventFutureOffset) ?? "a moment";
        return $"{result} {(!isFuture ? "ago" : "from now")}";
    }

    /// <summary>
    /// Maps the flag to a depth of two units or one.
    /// </summary>
    public static string ToRelativeHumaneString(this DateTime @this, DateTime? origin, bool extraDetail, bool preventFutureOffset = true)
    {
        return @this.ToRelativeHumaneString(origin, extraDetail ? 2 : 1, preventFutureOffset);
    }

    /// <summary>
    /// No origin is passed, so days is the largest unit and years and months never appear.
    /// </summary>
    public static string ToRelativeHumaneString(this TimeSpan @this, bool extraDetail = false, bool preventFutureOffset = true)
    {
        return @this.ToRelativeHumaneString(null, extraDetail ? 2 : 1, preventFutureOffset);
    }

    ///
    /// Return this time span as a humane time span presuming a default now = DateTime.Now if having an origin.
    /// Time span duration is not bound by year/month/day and detail details with subtle date/time detail (origin assures calendar-aware year, month, day)
    /// Detail depth is an inclusive limit for detail provided that precedes with year, month, day, hour, minutes, seconds, milliseconds
    /// Detail can end prematurely such that seconds=0 is not displayed or returns null if entire timespan= 0
    ///
    public static string ToRelativeHumaneString(this TimeSpan @this, DateTime? origin = null, int detailDepth = 1, bool preventFutureOffset = true)
    {
        // Units are checked from largest to smallest. Once the first nonzero unit prints, every
        // later unit uses up one depth slot, even when it is zero. Example with no origin,
        // detailDepth 2, and a span of 1 day 0 hours 5 minutes: days prints "1 day" (depth 1), the
        // zero hours raise depth to 2, and minutes are then skipped, giving "1 day".
        var depth = 0;
        // Duration drops the sign, so past and future gaps format alike.
        @this = @this.Duration();

        var builder = new System.Text.StringBuilder();
        if (origin != null) {
            // With an origin, years, months and days come from a calendar range starting at the
            // origin, while hours and smaller units still come from the span's own components.
            var range = new DateTimeRange(origin.Value, origin.Value + @this);
            var y = range.Years;  // exclusive end, will always result in truncation (does not treat next depth within range even if partially complete)
            if (depth < detailDepth && y > 0) {
                if (builder.Length > 0) {
                    builder.Append(", ");
                }
                builder.Append($"{y} {(y > 1 ? "years" : "year")}");
                depth++;
            } else if (depth > 0) {
                depth++;
            }
            var mo = range.Months;
            if (depth < detailDepth && mo > 0) {
                if (builder.Length > 0) {
                    builder.Append(", ");
                }
                builder.Append($"{mo} {(mo > 1 ? "months" : "month")}");
                depth++;
            } else if (depth > 0) {
                depth++;
            }
            var dd = range.Days;
            if (depth < detailDepth && dd > 0) {
                if (builder.Length > 0) {
                    builder.Append(", ");
                }
                builder.Append($"{dd} {(dd > 1 ? "days" : "day")}");
                depth++;
            } else if (depth > 0) {
                depth++;
            }
        } else {
            // Without an origin, the Days component holds every whole day, so 400 days prints as
            // "400 days" rather than being split into years.
            if (depth < detailDepth && @this.Days > 0) {
                if (builder.Length > 0) {
                    builder.Append(", ");
                }
                builder.Append($"{@this.Days} {(@this.Days > 1 ? "days" : "day")}");
                depth++;
            } else if (depth > 0) {
                depth++;
            }
        }
        // Zero leading units keep depth at 0, so the first nonzero unit always prints when
        // detailDepth is at least 1.
        if (depth < detailDepth && @this.Hours > 0) {
            if (builder.Length > 0) {
                builder.Append(", ");
            }
            builder.Append($"{@this.Hours} {(@this.Hours > 1 ? "hours" : "hour")}");
            depth++;
        } else if (depth > 0) {
            depth++;
        }

        if (depth < detailDepth && @this.Minutes > 0) {
            if (builder.Length > 0) {
                builder.Append(", ");
            }
            builder.Append($"{@this.Minutes} {(@this.Minutes > 1 ? "minutes" : "minute")}");
            depth++;
        } else if (depth > 0) {
            depth++;
        }

        if (depth < detailDepth && @this.Seconds > 0) {
            if (builder.Length > 0) {
                builder.Append(", ");
            }
            builder.Append($"{@this.Seconds} {(@this.Seconds > 1 ? "seconds" : "second")}");
            depth++;
        } else if (depth > 0) {
            depth++;
        }

        if (depth < detailDepth && @this.Milliseconds > 0) {
            if (builder.Length > 0) {
                builder.Append(", ");
            }
            builder.Append($"{@this.Milliseconds} {(@this.Milliseconds > 1 ? "milliseconds" : "millisecond")}");
            depth++;
        } else if (depth > 0) {
            depth++;
        }

        // depth is still 0 only when nothing printed, either because every component was zero or
        // because detailDepth was below 1.
        return depth == 0 ? null : builder.ToString();
    }

    /// <summary>
    /// December through February map to Winter, and each following three-month block maps to the
    /// next season, so every month from 1 to 12 matches a case.
    /// </summary>
    public static string ToSeasonString(this DateTime @this)
    {
        switch (@this.Month) {
            case 1:
            case 2:
            case 12:
                return "Winter";
            case 3:
            case 4:
            case 5:
                return "Spring";
            case 6:
            case 7:
            case 8:
                return "Summer";
            case 9:
            case 10:
            case 11:
                return "Autumn";
        }
        return null;
    }

    /// <summary>
    /// Each fixed-date case also matches the following Monday when the date falls on a Sunday; a
    /// Saturday date matches only itself. A May Monday on day 25 or later is the last one, because
    /// May has 31 days, and days 22 to 28 hold exactly one Thursday, the fourth.
    /// </summary>
    public static bool IsNercHoliday(this DateTime @this)
    {
		switch (@this.Month) {
			case 1: //New Year's Day (1 January)
                return @this.Day == 1 && @this.DayOfWeek != DayOfWeek.Sunday
                    || @this.Day == 2 && @this.DayOfWeek == DayOfWeek.Monday;
        case 5: //Memorial Day (last Monday in May)
				return @this.DayOfWeek == DayOfWeek.Monday && @this.Day >= 25;
			case 7: //Independence Day (4 July)
                return @this.Day == 4 && @this.DayOfWeek != DayOfWeek.Sunday
                    || @this.Day == 5 && @this.DayOfWeek == DayOfWeek.Monday;
			case 9: //Labor Day (first Monday in September)
                return @this.DayOfWeek == DayOfWeek.Monday && @this.Day <= 7;
			case 11: //Thanksgiving Day (fourth Thursday in November)
				return @this.DayOfWeek == DayOfWeek.Thursday && @this.Day >= 22 && @this.Day <= 28;
			case 12: //Christmas Day (25 December)
                return @this.Day == 25 && @this.DayOfWeek != DayOfWeek.Sunday
                    || @this.Day == 26 && @this.DayOfWeek == DayOfWeek.Monday;
        default:
				return false;
		}
    }

	/// <summary>
	/// Utc and Unspecified values compare against UtcNow, and Local values against Now. With ts of
	/// one hour, the result is true for anything more than an hour old.
	/// </summary>
	public static bool IsOlderThan(this DateTime @this, TimeSpan ts)
	{
		var now = @this.Kind != DateTimeKind.Local ? DateTime.UtcNow : DateTime.Now;
		return @this.IsOlderThan(now - ts);
	}

	public static bool IsOlderThan(this DateTime @this, DateTime dt)
	{
		return @this < dt;
	}

    /// <summary>
    /// May 25 plus the days until Monday lands on day 25 to 31, which is the last Monday of May.
    /// </summary>
    public static DateTime ToMemorialDayOfYear(this int @this)
    {
        var date = new DateTime(@this, 5, 25);
        return date.AddDays(date.DayOfWeek.DaysUntil(DayOfWeek.Monday));
    }

    /// <summary>
    /// September 1 plus the days until Monday lands on day 1 to 7, which is the first Monday.
    /// </summary>
    public static DateTime ToLaborDayOfYear(this int @this)
    {
        var date = new DateTime(@this, 9, 1);
        return date.AddDays(date.DayOfWeek.DaysUntil(DayOfWeek.Monday));
    }

    /// <summary>
    /// The bounds come from the value's own year: the Saturday two days before Memorial Day through
    /// midnight after Labor Day. They are passed with inclusiveStart true and inclusiveEnd false.
    /// </summary>
    public static bool IsDuringUnofficalSummerTime(this DateTime @this)
    {
        var year = @this.Year;
        return @this.IsBetween(year.ToMemorialDayOfYear().AddDays(-2), year.ToLaborDayOfYear().AddDays(1), inclusiveStart: true, inclusiveEnd: false);
    }

    /// <summary>
    /// Next excludes its upper bound, and the day count to the same date next year is 365 or 366,
    /// so n picks each day of the year from offset 0. The result is at midnight with Kind
    /// Unspecified.
    /// </summary>
    public static DateTime ToRandomDayOfYear(this int @this)
    {
        var start = new DateTime(@this, 1, 1);
        var n = Static<Random>.Do(o => o.Next(0, start.DayOffset(start.AddYears(1))));
        return start.AddDays(n);
    }

    ///
    /// To random day of the specified date's year.
    /// This is not a random day relative to the passed date.
    ///
    public static DateTime ToRandomDayOfYear(this DateTime @this)
    {
        return @this.Year.ToRandomDayOfYear();
    }

    /// <summary>
    /// Uses the same approach over the month's length, starting from midnight on day 1.
    /// </summary>
    public static DateTime ToRandomDayOfMonth(this DateTime @this)
    {
        var start = @this.FirstDayOfMonth();
        var n = Static<Random>.Do(o => o.Next(0, start.DayOffset(start.AddMonths(1))));
        return start.AddDays(n);
    }

    /// <summary>
    /// Adding 7 before the modulo keeps the result in 0 to 6: Thursday (4) to Monday (1) gives (1 -
    /// 4 + 7) % 7 = 4, and the same day gives 0.
    /// </summary>
    public static int DaysUntil(this DayOfWeek @this, DayOfWeek value)
    {
        return ((int)value - (int)@this + 7) % 7;
    }

    public static string ToMonthStageString(this DateTime @this)
    {
        return $"{@this.ToMonthStagePrefix()}{@this.ToString("MMMM")}";
    }

    /// <summary>
    /// (Day - 1) / 10 puts days 1 to 10 in 0, days 11 to 20 in 1, days 21 to 30 in 2 and day 31 in
    /// 3, which is why 2 and 3 share Late.
    /// </summary>
    public static string ToMonthStagePrefix(this DateTime @this)
    {
        switch ((@this.Day - 1) / 10) {
            case 0: return "Early-";
            case 1: return "Mid-";
            case 2: case 3: return "Late-";
        }
        return null;
    }

    public static string ToDecadeStageString(this DateTime @this)
    {
        return $"{@this.ToDecadeStagePrefix()}{@this.ToDecadeString()}";
    }

    /// <summary>
    /// The year's last digit picks the stage: 0 to 2 Early, 3 to 6 Mid, 7 to 9 Late.
    /// </summary>
    public static string ToDecadeStagePrefix(this DateTime @this)
    {
        switch (@this.Year % 10) {
            case 0: case 1: case 2:
                return "Early-";
            case 3: case 4: case 5: case 6:
                return "Mid-";
            case 7: case 8: case 9:
                return "Late-";
        }
        return null;
    }

    /// <summary>
    /// Keeps the first three digits of the year string and appends "0s", so 1987 gives "1980s";
    /// this depends on a four-digit year.
    /// </summary>
    public static string ToDecadeString(this DateTime @this)
    {
        return $"{@this.Year.ToString().Substring(0, 3)}0s";
    }

    /// <summary>
    /// Scales the tick count by a double and truncates toward zero, so 10 minutes times 0.25 gives
    /// 2.5 minutes.
    /// </summary>
    public static TimeSpan Fraction(this TimeSpan @this, double fraction)
    {
        return TimeSpan.FromTicks((long)(@this.Ticks * fraction));
    }
}
