/*
 * Levels of date-time precision, from full down to year, stored in a byte.
 */
namespace Jallalio;

public enum DateTimePrecision : byte
{
    Full,
    Second,
    Minute,
    Hour,
    Day,
    Month,
    Year,
}
