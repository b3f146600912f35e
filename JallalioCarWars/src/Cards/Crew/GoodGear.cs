/*
 * Declares crew gear cards, each marked IncompleteRules. Each one returns a RuleResult that holds
 * only text, in a single phase, so the game shows the rule without applying it.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Crew;

[IncompleteRules]
[Name("Driving Gloves")]
[Card(CardType.Gear, CardSubtype.Gloves)]
[CrewPoint(1)]
[Text($"When making a D1 turn, you may add [1d{Die.Yellow}] to your driving roll instead of [1d{Die.Green}] (this does not apply to D2, D3, or D4 turns).")]
[TechLevel(5)]
public class DrivingGloves : Card
{
    /// <summary>
    /// Driving Gloves is the only gear card here with a subtype, Gloves. Its rule is text-only
    /// during Movement Drive.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.MovementDrive
            ? new() { Text = [BodyText[0]] }
            : RuleResult.None;
}

[IncompleteRules]
[Name("Driving Boots")]
[Card(CardType.Gear)]
[CrewPoint(1)]
[Text($"Once per driving roll, you may pay 1 [{Constant.Ace}] to re-roll [1d{Die.Yellow}].")]
[TechLevel(5)]
public class DrivingBoots : Card
{
    /// <summary>
    /// Only the text is returned. The ace payment and the re-roll are not set as fields.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.MovementDrive
            ? new() { Text = [BodyText[0]] }
            : RuleResult.None;
}

[IncompleteRules]
[Name("First-Aid Kit")]
[Card(CardType.Gear)]
[CrewPoint(1)]
[Text($"At the start of the round, you may remove up to 2 [{Constant.Blood}] from 1 of your surviving crew members. If you do, flip this face-down.")]
[TechLevel(6)]
public class FirstAidKit : Card
{
    /// <summary>
    /// This text is written out again instead of reusing the body text. It drops the timing,
    /// because the phase is StartOfRound, and names the card through NameString.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.StartOfRound
            ? new() { Text = [$"You may remove up to 2 [{Constant.Blood}] from 1 of your surviving crew members. If you do, flip your {NameString} card face-down."] }
            : RuleResult.None;
}

[IncompleteRules]
[Name("HUD Goggles")]
[Card(CardType.Gear)]
[CrewPoint(1)]
[Text($"Once per attack, if your target is provided any [{Constant.Cover}] by cover, you may pay 1 [{Constant.Ace}] to add 1 [{Constant.Target}] to the attack.")]
[TechLevel(8)]
[TechCapability(TechCapabilities.Electronics)]
public class HudGoggles : Card
{
    /// <summary>
    /// This returns text only during Combat Attack. The cover check and the ace cost are left to
    /// the player.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.CombatAttack
            ? new() { Text = [BodyText[0]] }
            : RuleResult.None;
}
