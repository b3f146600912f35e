/*
 * Weapon cards for this set each derive from WeaponCard, whose constructor reads the Attack and
 * Special attributes into dice, fixed bonus and wrench damage type and precomputes damage
 * statistics. Because of this, most classes here need no body. Only StandardMachineGunTracerRounds
 * overrides GetRules, granting an ace token at TakeControl and ace-paid re-rolls in CombatAttack.
 * Other effects written in Text attributes, such as the Spike Gun's tire rule or the Laser-Guided
 * rocket's identical re-roll sentence, have no GetRules override in these classes.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.UncleAl
{
    /// <summary>
    /// Special(Damage.Tire) makes WeaponCard.GetAttackDamage count each wrench icon as one tire
    /// damage, with no cap.
    /// </summary>
    [Name("Standard Machine Gun / Tracer Rounds")]
    [Card(CardType.Weapon, CardSubtype.Shred)]
    [BuildPoint(3)]
    [Attack("bbbw")]
    [Special(Damage.Tire)]
    [Text("Take 1 [A] during the _Take Control_ step.")]
    [Text("You may pay [A] to re-roll dice when attacking with this. Re-roll 1 die for each [A] spent.")]
    [Text("[X] = 1[T] tires")]
    [Durability(2)]
    [NumberPerColor(2)]
    [TechLevel(6)]
    [TechCapability(TechCapabilities.PrecisionMachining)]
    public class StandardMachineGunTracerRounds : WeaponCard
    {
        /// <summary>
        /// The attack sentence is rebuilt with Icon.Token.Ace and NameString rather than taken from
        /// BodyText, and ExtraReRollPerAce carries the effect itself. The first Text line's ace is
        /// granted through AceTokens instead of text.
        /// </summary>
        protected override RuleResult GetRules(RoundSequence phase) => phase switch
        {
            RoundSequence.TakeControl => new() { AceTokens = 1 },
            RoundSequence.CombatAttack => new()
            {
                Text = [$"You may pay {Icon.Token.Ace} to re-roll dice when attacking with your {NameString}."],
                ExtraReRollPerAce = true
            },
            _ => RuleResult.None
        };
    }

    /// <summary>
    /// With no Special attribute, WrenchDamage stays null, so wrench icons add no damage and the
    /// statistics use roll.Hit rather than roll.HitOrWrench. This is the only weapon here without
    /// one.
    /// </summary>
    [Name("Spike Gun")]
    [Card(CardType.Weapon, CardSubtype.Shred)]
    [BuildPoint(3)]
    [Attack(1, "gbb")]
    [Text("When attacking with this weapon and a [X] is rolled, the first item on all damage cards is: TIRES (limit 1)")]
    [Durability(2)]
    [NumberPerColor(2)]
    [TechLevel(6)]
    [TechCapability(TechCapabilities.PrecisionMachining)]
    public class SpikeGun : WeaponCard { }

    [Name("Armored Machine Gun")]
    [Card(CardType.Weapon, CardSubtype.Shred)]
    [BuildPoint(2)]
    [Attack("gg")]
    [Special(Damage.Tire)]
    [Text("[X] = 1[T] tires")]
    [Durability(3)]
    [NumberPerColor(2)]
    [TechLevel(6)]
    [TechCapability(TechCapabilities.PrecisionMachining)]
    public class ArmoredMachineGun : WeaponCard { }

    /// <summary>
    /// With Special(Damage.Fire), GetAttackDamage gives at most one fire token from wrenches: three
    /// wrenches yield 1 fire and 2 basic. The range re-roll penalty exists only as text.
    /// </summary>
    [Name("Twin Laser")]
    [Card(CardType.Weapon, CardSubtype.Laser)]
    [BuildPoint(5)]
    [Attack(1, "ryybb")]
    [Special(Damage.Fire)]
    [Text("[X] = [&]")]
    [Text("The defender gets 2 fewer range re-rolls when you attack with this weapon.")]
    [Durability(1)]
    [NumberPerColor(2)]
    [TechLevel(8)]
    [TechCapability(TechCapabilities.PrecisionMachining)]
    [TechCapability(TechCapabilities.AdvancedMaterials)]
    [TechCapability(TechCapabilities.Electronics)]
    [TechCapability(TechCapabilities.HighPowerDensity)]
    public class TwinLaser : WeaponCard { }

    /// <summary>
    /// Turret exclusivity is declared twice, once through the Exclusive attribute and once as a
    /// Restriction, next to OneShot.
    /// </summary>
    [Name("Turreted / Heavy Rocket")]
    [Card(CardType.Weapon, CardSubtype.Blast)]
    [BuildPoint(8)]
    [Attack("ryyybk")]
    [Exclusive(Exclusive.Turret)]
    [Caveat("Place in your crew area. This is considered equipped to all firing arcs.")]
    [Special(Damage.Blast)]
    [Text("[X] = [@]")]
    [Restriction(Restriction.Exclusive)]
    [Restriction(Restriction.OneShot)]
    [Durability(1)]
    [NumberPerColor(1)]
    [TechLevel(6)]
    [TechCapability(TechCapabilities.Large)]
    public class TurretedHeavyRocket : WeaponCard { }

    /// <summary>
    /// This has the same attribute shape as the heavy rocket, with fewer dice and build points. As
    /// a Blast weapon, several wrench icons still produce only one blast token in GetAttackDamage.
    /// </summary>
    [Name("Turreted / Micro-Missile")]
    [Card(CardType.Weapon, CardSubtype.Blast)]
    [BuildPoint(3)]
    [Attack("ykk")]
    [Exclusive(Exclusive.Turret)]
    [Caveat("Place in your crew area. This is considered equipped to all firing arcs.")]
    [Text("[X] = [@]")]
    [Special(Damage.Blast)]
    [Restriction(Restriction.Exclusive)]
    [Restriction(Restriction.OneShot)]
    [Durability(2)]
    [NumberPerColor(1)]
    [TechLevel(6)]
    [TechCapability(TechCapabilities.Large)]
    public class TurretedMicroMissile : WeaponCard { }

    [Name("Anti-Power Plant / Rocket")]
    [Card(CardType.Weapon, CardSubtype.Blast)]
    [BuildPoint(3)]
    [Attack(1, "ryy")]
    [Special(Damage.Blast)]
    [Text("[X] = [@]")]
    [Text("When attacking with this weapon, the first item on all damage cards is: POWER PLANT (limit 1)")]
    [Restriction(Restriction.OneShot)]
    [Restriction(Restriction.Exclusive)]
    [Durability(1)]
    [NumberPerColor(1)]
    [TechLevel(7)]
    [TechCapability(TechCapabilities.Electronics)]
    public class AntiPowerPlantRocket : WeaponCard { }

    /// <summary>
    /// The conditional extra die in the text is not part of AttackDice, so the constructor's
    /// statistics leave it out.
    /// </summary>
    [Name("Armor-Piercing / Rocket")]
    [Card(CardType.Weapon, CardSubtype.Blast)]
    [BuildPoint(1)]
    [Attack(2, "r")]
    [Special(Damage.Blast)]
    [Text("If your target has at least 1 armor point remaining on the targeted side, add [1dY] to your attack roll.")]
    [Text("[X] = [@]")]
    [Restriction(Restriction.OneShot)]
    [Durability(1)]
    [NumberPerColor(2)]
    [TechLevel(6)]
    public class ArmorPiercingRocket : WeaponCard { }

    /// <summary>
    /// Attribute order does not matter to WeaponCard, which looks each attribute up by type, so
    /// Attack may come before BuildPoint here.
    /// </summary>
    [Name("Laser-Guided / Light Rocket")]
    [Card(CardType.Weapon, CardSubtype.Blast)]
    [Attack(1, "yg")]
    [BuildPoint(1)]
    [Special(Damage.Blast)]
    [Text("You may pay [A] to re-roll dice when attacking with this. Re-roll 1 die for each [A] spent.")]
    [Text("[X] = [@]")]
    [Restriction(Restriction.OneShot)]
    [Durability(1)]
    [NumberPerColor(2)]
    [TechLevel(8)]
    [TechCapability(TechCapabilities.Electronics)]
    public class LaserGuidedLightRocket : WeaponCard { }

    [Name("Light Incendiary / Rocket")]
    [Card(CardType.Weapon, CardSubtype.Fire)]
    [BuildPoint(1)]
    [Attack(1, "ybk")]
    [Special(Damage.Fire)]
    [Text("[X] = [&]")]
    [Restriction(Restriction.OneShot)]
    [Durability(1)]
    [NumberPerColor(2)]
    [TechLevel(6)]
    public class LightIncendiaryRocket : WeaponCard { }

    [Name("Standard Recoilless Rifle / Explosive Rounds")]
    [Card(CardType.Weapon, CardSubtype.Slug)]
    [BuildPoint(3)]
    [Attack(1, "rbbb")]
    [Special(Damage.Blast)]
    [Text("[X] = [@]")]
    [Durability(2)]
    [NumberPerColor(2)]
    [TechLevel(6)]
    [TechCapability(TechCapabilities.PrecisionMachining)]
    public class StandardRecoillessRifleExplosiveRounds : WeaponCard { }

    /// <summary>
    /// As with the other Tire weapons here, each wrench adds one tire damage without a cap, while
    /// hits count as basic damage.
    /// </summary>
    [Name("Longbow")]
    [Card(CardType.Weapon, CardSubtype.Shred)]
    [BuildPoint(5)]
    [Attack("yyyyk")]
    [Special(Damage.Tire)]
    [Text("[X] = 1[T] tires")]
    [Durability(2)]
    [NumberPerColor(2)]
    [TechLevel(6)]
    [TechCapability(TechCapabilities.PrecisionMachining)]
    public class Longbow : WeaponCard { }
}
