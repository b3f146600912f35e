/*
 * Declares wheel and frame upgrade cards. GetRules returns ace tokens at Take Control and sets
 * flags or dice for Movement Drive. Every other phase returns RuleResult.None. None of these cards
 * declares Durability.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Core;

[Name("High-Density / Radials")]
[Card(CardType.Upgrade, CardSubtype.Wheels)]
[BuildPoint(2)]
[Text($"Take 2 [{Constant.Ace}] during the _Take Control_ step.")]
[Text($"Each time you make a driving roll, you may pay 2 [{Constant.Ace}] to ignore 1 [{Constant.Wrench}]. Ignore 1 [{Constant.Wrench}] for every 2 [{Constant.Ace}] spent.")]
[TechLevel(6)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class HighDensityRadials : Card
{
    /// <summary>
    /// Take Control grants two aces. The Movement Drive flag enables the trade of aces for ignored
    /// wrenches. With this trade, 4 aces spent ignore 2 wrenches.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase switch
        {
            RoundSequence.TakeControl => new() { AceTokens = 2 },
            RoundSequence.MovementDrive => new() { Text = [BodyText[1]], PayTwoAceToIgnoreOneWrench = true },
            _ => RuleResult.None,
        };
}

[Name("Strengthened / Undercarriage")]
[Card(CardType.Upgrade, CardSubtype.Frame)]
[BuildPoint(2)]
[Text($"Take 1 [{Constant.Ace}] during the _Take Control_ step.")]
[Text($"Once per collision, you may pay 2 [{Constant.Ace}] instead of losing 1 [{Constant.Control}].")]
[TechLevel(5)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.Welding)]
public class StrengthenedUndercarriage : Card
{
    /// <summary>
    /// The collision flag lets the player pay aces instead of losing control. The printed text
    /// limits this to once per collision.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase switch
        {
            RoundSequence.TakeControl => new() { AceTokens = 1 },
            RoundSequence.MovementDrive => new() { Text = [BodyText[1]], PayTwoAceToIgnoreOneLossOfControlFromCollision = true },
            _ => RuleResult.None,
        };
}

[Name("Safety Cage")]
[Card(CardType.Upgrade, CardSubtype.Frame)]
[BuildPoint(2)]
[Text($"When resolving collision damage, roll [3d{Die.Yellow}].")]
[Text($"Reduce the damage to your car by 1 for each [{Constant.Cover}].")]
[TechLevel(5)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.Welding)]
public class SafetyCage : Card
{
    /// <summary>
    /// Both body-text entries are joined with a space into one line. The collision dice come from
    /// parsing a dice string. Only Movement Drive yields anything.
    /// </summary>
    protected override RuleResult GetRules(RoundSequence phase)
        => phase == RoundSequence.MovementDrive
            ? new() { Text = [BodyText.Join(" ")], CollisionShieldDefenseDice = RollRequest.Parse("3y") }
            : RuleResult.None;
}
