/*
 * Declares the vehicle weapon cards, grouped by comment into slug, shred, fire and blast subtypes.
 * Each card is an empty WeaponCard subclass set entirely by attributes, so it adds no GetRules of
 * its own. Every card here has NumberPerColor(2). Special damage types come with a Text attribute
 * that defines the [X] symbol for that damage.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Core;

// Slugs
[Name("Standard / Recoilless Rifle")]
[Card(CardType.Weapon, CardSubtype.Slug)]
[BuildPoint(2)]
[Attack(1, "2ry")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class StandardRecoillessRifle : WeaponCard;

/// <summary>
/// The Attack attribute takes an optional leading number before the dice string. Most slugs give
/// it; the machine guns omit it.
/// </summary>
[Name("Anti-Tank Gun")]
[Card(CardType.Weapon, CardSubtype.Slug)]
[BuildPoint(4)]
[Attack(2, "2y")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class AntiTankGun : WeaponCard;

/// <summary>
/// Restriction attributes stack, and this one limits the gun to front or back mounting.
/// </summary>
[Name("Buffalo Gun")]
[Card(CardType.Weapon, CardSubtype.Slug)]
[BuildPoint(6)]
[Attack(2, "y2g")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class BuffaloGun : WeaponCard;

[Name(nameof(Devastator))]
[Card(CardType.Weapon, CardSubtype.Slug)]
[BuildPoint(8)]
[Attack(2, "3r2b2w")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class Devastator : WeaponCard;

// Shreds
[Name("Light / Machine Gun")]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(1)]
[Attack("2k")]
[Special(Damage.Tire)]
[Text($"[X] = 1[{Constant.Tire}] tires")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class LightMachineGun : WeaponCard;

/// <summary>
/// Shred weapons share the same Special(Damage.Tire) attribute and the same tire text. Within this
/// group, BuildPoint rises from 1 to 7.
/// </summary>
[Name("Heavy / Machine Gun")]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(3)]
[Attack("ryyw")]
[Special(Damage.Tire)]
[Text($"[X] = 1[{Constant.Tire}] tires")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class HeavyMachineGun : WeaponCard;

[Name(nameof(Thresher))]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(5)]
[Attack("ryggb")]
[Special(Damage.Tire)]
[Text($"[X] = 1[{Constant.Tire}] tires")]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class Thresher : WeaponCard;

[Name(nameof(Hellfire))]
[Card(CardType.Weapon, CardSubtype.Shred)]
[BuildPoint(7)]
[Attack("3ybkw")]
[Special(Damage.Tire)]
[Text($"[X] = 1[{Constant.Tire}] tires")]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class Hellfire : WeaponCard;

// Fires
[Name(nameof(Flamethrower))]
[Card(CardType.Weapon, CardSubtype.Fire)]
[BuildPoint(2)]
[Attack("y2g")]
[Special(Damage.Fire)]
[Text($"[X] = [{Constant.Fire}]")]
[Restriction(Restriction.Range2)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(6)]
public class Flamethrower : WeaponCard;

/// <summary>
/// This card carries two Restriction attributes and five TechCapability attributes. At TechLevel 8,
/// it is the only weapon in this file above level 6.
/// </summary>
[Name("Heat Saber")]
[Card(CardType.Weapon, CardSubtype.Fire)]
[BuildPoint(6)]
[Attack(2, "rybw")]
[Special(Damage.Fire)]
[Text($"[X] = [{Constant.Fire}]")]
[Restriction(Restriction.Range2)]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(2)]
[NumberPerColor(2)]
[TechLevel(8)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.Welding)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[TechCapability(TechCapabilities.HighPowerDensity)]
public class HeatSaber : WeaponCard;

// Blasts
[Name("Standard / Rocket")]
[Card(CardType.Weapon, CardSubtype.Blast)]
[BuildPoint(3, FreeAdditional = 1)]
[Attack("y2gb")]
[Special(Damage.Blast)]
[Text($"[X] = [{Constant.Blast}]")]
[Restriction(Restriction.OneShot)]
[Durability(1)]
[NumberPerColor(2)]
[TechLevel(6)]
public class StandardRocket : WeaponCard;

/// <summary>
/// The rockets are the only weapons here with Durability 1 and the OneShot restriction. They set
/// FreeAdditional = 1 on BuildPoint.
/// </summary>
[Name("Heavy / Rocket")]
[Card(CardType.Weapon, CardSubtype.Blast)]
[BuildPoint(8, FreeAdditional = 1)]
[Attack("r3y3bk")]
[Special(Damage.Blast)]
[Text($"[X] = [{Constant.Blast}]")]
[Restriction(Restriction.OneShot)]
[Restriction(Restriction.FrontOrBackOnly)]
[Durability(1)]
[NumberPerColor(2)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
public class HeavyRocket : WeaponCard;
