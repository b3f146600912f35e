namespace Jallalio.CarWars;

/// <summary>
/// The icon symbols that card texts write inside brackets, such as [A] for an ace token.
/// </summary>
public static class Constant
{
    public const string Ace = "A";
    public const string Control = "#";
    public const string Wrench = "X";
    public const string Tire = "T";
    public const string Fire = "&";
    public const string Blast = "@";
    public const string Blood = "!";
    public const string Cover = "$";
    public const string Target = "*";
}
