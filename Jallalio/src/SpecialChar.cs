/*
 * Named char constants for a control character and Latin-1 symbols. Because they are const, they
 * can serve as switch cases and attribute arguments.
 */
namespace Jallalio;

public static class SpecialChar
{
    public const char Backspace = '\u0008';
    public const char Copyright = '©';
    public const char RegisteredTrademark = '®';
    public const char Yen = '¥';
    public const char DoubleLeft = '«';
    public const char DoubleRight = '»';
    public const char OneQuarter = '¼';
    public const char OneHalf = '½';
    public const char ThreeQuarter = '¾';
    public const char Times = '×';
    public const char Macron = '¯';
    public const char Degree = '°';
}
