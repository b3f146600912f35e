/*
 * Splits the span between two instants into whole years, months and days. Each part is computed on
 * its own from calendar fields and drops by one when End's day or time of day has not yet reached
 * Start's. The constructor neither orders nor checks the two instants.
 */
using System;

namespace Jallalio
{
    public struct DateTimeRange
    {
        public DateTime Start { get; }
        public DateTime End { get; }

        public DateTimeRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// Counts calendar years, minus one when End's month and day, or on the same date its time,
        /// come earlier in the year than Start's.
        /// </summary>
        public int Years
        {
            get
            {
                var years = End.Year - Start.Year;
                if (years > 0)
                {
                    var end = End.ToMonthDayId();
                    var start = Start.ToMonthDayId();
                    if (end < start || end == start && End.TimeOfDay < Start.TimeOfDay)
                    {
                        years--;
                    }
                }
                return years;
            }
        }

        public int Months
        {
            get
            {
                // Adding 12 keeps the difference positive. For 15 January to 10 March, 3 + 12 - 1
                // gives 14, which falls to 13 because day 10 is before day 15, and % 12 leaves 1.
                var months = End.Month + 12 - Start.Month;
                if (months > 0)
                {
                    if (End.Day < Start.Day || End.Day == Start.Day && End.TimeOfDay < Start.TimeOfDay)
                    {
                        months--;
                    }
                }
                return months % 12;
            }
        }

        public int Days
        {
            get
            {
                // On the same day of the month, an earlier time of day has not yet ended the month
                // that Months counts one less, so the days are counted across it.
                var days = (End.Day > Start.Day || End.Day == Start.Day && End.TimeOfDay >= Start.TimeOfDay) ? (End.Day - Start.Day) : Math.Max(0, (End.FirstDayOfMonth() - End.FirstDayOfMonth(-1)).Days - Start.Day) + End.Day;
                if (days > 0)
                {
                    // From the 10th at noon to the 15th at 09:00 gives 5 days, reduced to 4
                    // because the last day is not complete.
                    if (End.TimeOfDay < Start.TimeOfDay)
                    {
                        days--;
                    }
                }
                return days;
            }
        }
    }
}
