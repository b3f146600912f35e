/*
 * Names the tech levels, each with a Key, a settlement Name and a Display description of what can
 * be built or repaired there.
 */
namespace Jallalio.CarWars.Cards;

public enum TechLevel : byte
{
    /// <summary>
    /// TL0 is 0 and the default value, and it has no attributes; the values 1 to 4 have no members.
    /// </summary>
    TL0,

    [Key("Tech Level 5"), Name("Bandit Camp"), Display("Equipment that can be cut from steel, simple mechanical actions, crude explosives, crude machining or forging, available at a Bandit Camp or small Wastelands town.")]
    TL5 = 5,

    /// <summary>
    /// TL6 to TL9 take the values 6 to 9 by implicit increment from TL5, so each value equals the
    /// number in its name.
    /// </summary>
    [Key("Tech Level 6"), Name("Large Town / Small City"), Display("Equipment that doesn't involve electronics or plastics, generally repaired or rebuilt in a large town or small city.")]
    TL6,

    [Key("Tech Level 7"), Name("Large City"), Display("Electronics, plastics, and more exotic materials typically obtained or repaired in a large city.")]
    TL7,

    [Key("Tech Level 8"), Name("Megacity"), Display("Advanced electronics, lasers, and equipment with very high power densities found and repaired in a coastal megacity.")]
    TL8,

    [Key("Tech Level 9"), Name("Bleeding Edge"), Display("Equipment like shock weapons, nanotech coatings, and highly advanced software, generally only available in the mechanic's bays of multi-million dollar world-class arena dueling teams.")]
    TL9,
}
