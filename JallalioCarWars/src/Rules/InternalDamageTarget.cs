/*
 * Lists where internal damage can land, numbered 1 to 10 with a Display label each; 0 has no
 * member, so a default value names no target.
 */
namespace Jallalio.CarWars.Rules;

public enum InternalDamageTarget : byte
{
    [Display("Structure")]
    Structure = 1,

    [Display("Opposite Armor")]
    OppositeArmor = 2,

    [Display("Fire")]
    Fire = 3,

    [Display("Accessory")]
    Accessory = 4,

    [Display("Tires")]
    Tires = 5,

    [Display("Weapon")]
    Weapon = 6,

    [Display("Crew")]
    Crew = 7,

    [Display("Driver")]
    Driver = 8,

    [Display("Gunner")]
    Gunner = 9,

    [Display("Power Plant")]
    PowerPlant = 10
}
