/*
 * Lists card subtypes grouped by region, numbered 1 to 19 with no gaps across all the groups.
 */
namespace Jallalio.CarWars.Cards;

public enum CardSubtype : byte
{
    #region Weapon
    Slug = 1,
    Shred,
    Fire,
    Blast,
    Laser,
    Melee,
    Shock,
    Drop,
    Sonic,
    #endregion Weapon

    #region Accessory
    Decoy = 10,
    #endregion Accessory

    #region Upgrade
    Wheels = 11,
    Frame,
    Mount,
    Coating,
    #endregion Upgrade

    #region Crew
    /// <summary>
    /// Only Driver (15) and Gunner (16) carry a Color attribute.
    /// </summary>
    [Color("#3E6A93")]
    Driver = 15,
    [Color("#B96028")]
    Gunner,
    #endregion Crew

    #region Gear
    Vest = 17,
    Optic,
    Gloves,
    #endregion Gear
}
