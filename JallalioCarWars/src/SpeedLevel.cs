/*
 * Uses sbyte so that R can be -1, below Zero; each Key and Name equals the text of its level.
 */
namespace Jallalio.CarWars;

public enum SpeedLevel : sbyte
{
    [Key("R"), Name("R")]
    R = -1,
    [Key("0"), Name("0")]
    Zero = 0,
    [Key("1"), Name("1")]
    One = 1,
    [Key("2"), Name("2")]
    Two = 2,
    [Key("3"), Name("3")]
    Three = 3,
    [Key("4"), Name("4")]
    Four = 4,
    [Key("5"), Name("5")]
    Five = 5,
}
