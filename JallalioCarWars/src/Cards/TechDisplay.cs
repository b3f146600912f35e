namespace Jallalio.CarWars.Cards;

/// <summary>
/// Byte-backed and ordered, so the text card's "&lt;= None" footer case matches None alone.
/// </summary>
public enum TechDisplay : byte
{
    None,
    Basic,
    Detail,
    Auto,
}
