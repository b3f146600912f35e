/*
 * Slight is 0, and each D maneuver is one above its number: D0 is 1 and D4 is 5.
 */
namespace Jallalio.CarWars;

public enum Maneuver : byte
{
    [Name("Slight")]
    Slight = 0,
    [Name("D0 (Slide)")]
    D0 = 1,
    [Name("D1")]
    D1 = 2,
    [Name("D2")]
    D2 = 3,
    [Name("D3")]
    D3 = 4,
    [Name("D4")]
    D4 = 5,
}
