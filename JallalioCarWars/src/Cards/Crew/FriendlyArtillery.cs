/*
 * Declares crew gunners and sidearms. Gunners pay with CrewPoint and return RuleResult data only
 * during Combat Attack. Sidearms are empty WeaponCard subclasses typed Sidearm; they carry no
 * Durability, and each one is limited to SideArcFire. Cards marked IncompleteRules supply only
 * text, with no dice or flags.
 */
using Jallalio.CarWars.Cards.Core;
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[IncompleteRules]
[Name(nameof(Monarch))]
[Card(CardType.Crew, CardSubtype.Gunner)]
[CrewPoint(4)]
[Text("Once per attack, when the defender reveals a damage card, you may choose to have them set that card aside and draw again.")]
[Durability(3)]
public class Monarch : Card
{
    /// <summary>
    /// Only the text is returned. Nothing in the result performs the redraw.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.CombatAttack
            ? new() { Text = [BodyText[0]] }
            : RuleResult.None;
}

[IncompleteRules]
[Name(nameof(Hyperion))]
[Card(CardType.Crew, CardSubtype.Gunner)]
[CrewPoint(5)]
[Text("This gunner may make one additional attack each turn using the _Hand Cannon_.")]
[Durability(3)]
public class Hyperion : Card
{
    /// <summary>
    /// Replace is case-sensitive, so "This " at the start of the sentence becomes the card's name.
    /// The extra attack is described only in the text.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.CombatAttack
            ? new() { Text = [BodyText[0].Replace("This ", $"Your {NameString} ")] }
            : RuleResult.None;
}

[Name(nameof(Max))]
[Card(CardType.Crew, CardSubtype.Gunner)]
[CrewPoint(5)]
[Text($"Add [1d{Die.Yellow}] to each attack made by your crew.")]
[Durability(3)]
public class Max : Card
{
    /// <summary>
    /// This sets ExtraAttackDice with no weapon predicate and no once-per-round limit, unlike
    /// TargetingComputer.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.CombatAttack
            ? new() { Text = [BodyText[0]], ExtraAttackDice = RollRequest.Parse("y") }
            : RuleResult.None;
}

[Name(nameof(Fang))]
[Card(CardType.Crew, CardSubtype.Gunner)]
[CrewPoint(6)]
[Text($"Add [2d{Die.Black}] to each attack made by your crew.")]
[Durability(3)]
public class Fang : Card
{
    /// <summary>
    /// This has the same shape as Max, but a longer dice string is parsed.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.CombatAttack
            ? new() { Text = [BodyText[0]], ExtraAttackDice = RollRequest.Parse("bb") }
            : RuleResult.None;
}

/// <summary>
/// This card has two Text attributes. The range re-roll penalty exists only as printed text, since
/// the class has no body.
/// </summary>
[Name("Bug Zapper")]
[Card(CardType.Sidearm)]
[CrewPoint(1)]
[Attack(1, "ry")]
[Text("The defender gets 2 fewer range re-rolls when you attack with this weapon.")]
[Special(Damage.Fire)]
[Text($"[X] = [{Constant.Fire}]")]
[Restriction(Restriction.SideArcFire)]
[TechLevel(8)]
[TechCapability(TechCapabilities.PrecisionMachining)]
[TechCapability(TechCapabilities.Electronics)]
[TechCapability(TechCapabilities.HighPowerDensity)]
public class BugZapper : WeaponCard;

/// <summary>
/// Two restrictions apply together: Range2 and SideArcFire.
/// </summary>
[Name("Concussion / Grenades")]
[Card(CardType.Sidearm)]
[CrewPoint(1)]
[Attack("rgw")]
[Special(Damage.Blast)]
[Text($"[X] = [{Constant.Blast}]")]
[Restriction(Restriction.Range2)]
[Restriction(Restriction.SideArcFire)]
[TechLevel(5)]
public class ConcussionGrenades : WeaponCard;

[Name(nameof(Killstreak))]
[Card(CardType.Sidearm)]
[CrewPoint(1)]
[Attack("ybw")]
[Special(Damage.Tire)]
[Text($"[X] = 1[{Constant.Tire}] tires")]
[Restriction(Restriction.SideArcFire)]
[TechLevel(6)]
[TechCapability(TechCapabilities.PrecisionMachining)]
public class Killstreak : WeaponCard;

[Name("Thermite / Grenades")]
[Card(CardType.Sidearm)]
[CrewPoint(1)]
[Attack("2ryk")]
[Special(Damage.Fire)]
[Text($"[X] = [{Constant.Fire}]")]
[Restriction(Restriction.Range2)]
[Restriction(Restriction.SideArcFire)]
[TechLevel(6)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class ThermiteGrenades : WeaponCard;
