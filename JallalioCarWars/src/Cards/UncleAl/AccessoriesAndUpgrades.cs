/*
 * Accessory and upgrade cards take their cost, durability, tech and printed text from attributes.
 * Each card overrides GetRules to answer a round phase with a RuleResult, or with RuleResult.None
 * for phases it does not act in. Most results show a line of BodyText, sometimes rewritten so that
 * "this" names the card through NameString. Several also add a value or callback the rules engine
 * reads, such as AceTokens, ExtraReRolls, ExtraDefenseDice, ExtraArmor, IsDamageReplacement or
 * ExtraDefenseDiceOverride. For at least one effect of each card marked IncompleteRules, the
 * returned result sets only Text.
 */
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards.UncleAl
{
    [IncompleteRules]
    [Name("Power Plant / Superconductor")]
    [Card(CardType.Accessory)]
    [BuildPoint(1)]
    [Text("During the _Adjust Speed_ step, instead of adjusting your speed normally, you may set your speed to 5. If you do, flip this face-down.")]
    [Restriction(Restriction.BackOnly)]
    [Durability(1)]
    [TechLevel(8)]
    [TechCapability(TechCapabilities.AdvancedMaterials)]
    [TechCapability(TechCapabilities.Electronics)]
    [TechCapability(TechCapabilities.HighPowerDensity)]
    [TechCapability(TechCapabilities.ExoticChemistry)]
    public class PowerPlantSuperconductor : Card
    {
        /// <summary>
        /// Only MovementAdjustSpeed gets a result, and it sets only Text, so setting speed to 5 and
        /// flipping the card are not expressed as values. The sentence is rebuilt rather than
        /// copied from BodyText so that it names the card instead of saying "this".
        /// </summary>
        protected override RuleResult GetRules(RoundSequence phase) => phase switch
        {
            RoundSequence.MovementAdjustSpeed => new()
            {
                Text = ["Instead of adjusting your speed normally, you may set your speed to 5. If you do, flip your " +
                        $"{NameString} face-down."]
            },
            _ => RuleResult.None
        };
    }

    [IncompleteRules]
    [Name("Sharkfin / Aero Package")]
    [Card(CardType.Accessory)]
    [BuildPoint(1)]
    [Text("Once per maneuver, you may add [2dB] to your driving roll. " +
        "If you do, extinguish 1 [&] on your car.")]
    [Durability(2)]
    [TechLevel(5)]
    public class SharkfinAeroPackage : Card
    {
        /// <summary>
        /// During MovementDrive the first body line is passed through unchanged, and the result
        /// carries no usage flag, so its once-per-maneuver limit lives only in the text.
        /// </summary>
        protected override RuleResult GetRules(RoundSequence phase) => phase switch
        {
            RoundSequence.MovementDrive => new() { Text = [BodyText[0]] },
            _ => RuleResult.None
        };
    }

    [IncompleteRules]
    [Name("Autopilot")]
    [Card(CardType.Accessory)]
    [BuildPoint(1)]
    [Text("If there is no [#] on this, you may pay 3 [A] to place 1 [#] (from the supply).")]
    [Text("Once per turn, you may pay [#] from this as though it was provided by your dashboard.")]
    [Durability(2)]
    [TechLevel(9)]
    [TechCapability(TechCapabilities.Electronics)]
    [TechCapability(TechCapabilities.AdvancedSoftware)]
    public class Autopilot : Card
    {
        /// <summary>
        /// Both body lines are shown at any time with " this" (no trailing space) replaced, so the
        /// match also works before a comma, as in "on this, you" becoming "on your " + NameString +
        /// ", you". SingleUsePerRound applies to the whole result.
        /// </summary>
        protected override RuleResult GetRules(RoundSequence phase) => phase switch
        {
            RoundSequence.Anytime => new()
            {
                Text = [.. BodyText.Select(o => o.Replace(" this", " your " + NameString))],
                SingleUsePerRound = true
            },
            _ => RuleResult.None
        };
    }

    [IncompleteRules]
    [Name("Drag Chute")]
    [Card(CardType.Accessory)]
    [BuildPoint(1)]
    [Text("Take 1 [A] during the _Take Control_ step.")]
    [Text("During the _Check Speed_ step, you may decelerate to speed 0. If you do, flip this face-down.")]
    [Restriction(Restriction.BackOnly)]
    [Durability(1)]
    [TechLevel(7)]
    [TechCapability(TechCapabilities.AdvancedMaterials)]
    public class DragChute : Card
    {
        /// <summary>
        /// CheckSpeed shows the optional stop, and TakeControl grants one ace token through
        /// AceTokens with no text, so the first Text line is never quoted.
        /// </summary>
        protected override RuleResult GetRules(RoundSequence phase) => phase switch
        {
            RoundSequence.CheckSpeed => new()
            {
                Text = ["You may decelerate to speed 0. If you do, flip your " + NameString + " face-down."]
            },
            RoundSequence.TakeControl => new() { AceTokens = 1 },
            _ => RuleResult.None
        };
    }

    [Name("Radar Detector")]
    [Card(CardType.Accessory)]
    [BuildPoint(1)]
    [Text("You get 2 defense re-rolls each time you are attacked.")]
    [Durability(1)]
    [TechLevel(7)]
    [TechCapability(TechCapabilities.Electronics)]
    public class RadarDetector : Card
    {
        /// <summary>
        /// The re-roll count in the text and ExtraReRolls = 2 are separate values, so changing one
        /// needs the other changed too.
        /// </summary>
        protected override RuleResult GetRules(RoundSequence phase) => phase switch
        {
            RoundSequence.CombatDefense => new() { Text = [BodyText[0]], ExtraReRolls = 2 },
            _ => RuleResult.None
        };
    }

    [Name("Radar Jammer")]
    [Card(CardType.Accessory)]
    [BuildPoint(2)]
    [Text("Add [1dG] to each of your defense rolls.")]
    [Durability(1)]
    [TechLevel(7)]
    [TechCapability(TechCapabilities.Electronics)]
    public class RadarJammer : Card
    {
        /// <summary>
        /// The extra defense dice are parsed from "g" anew on every call for this phase.
        /// </summary>
        protected override RuleResult GetRules(RoundSequence phase) => phase switch
        {
            RoundSequence.CombatDefense => new() { Text = [BodyText[0]], ExtraDefenseDice = RollRequest.Parse("g") },
            _ => RuleResult.None
        };
    }

    [IncompleteRules]
    [Name("Supplemental / Power Cell")]
    [Card(CardType.Accessory)]
    [BuildPoint(2)]
    [Text("Once per driving roll, you may convert 1 [X] to a [$].")]
    [Text("You may take 1 [T] tires to increase your power plant by 1. " +
        "If you do, flip this face-down.")]
    [Durability(1)]
    [TechLevel(6)]
    [TechCapability(TechCapabilities.AdvancedMaterials)]
    public class SupplementalPowerCell : Card
    {
        /// <summary>
        /// Each body line belongs to one phase. Anytime shows the power-plant option, where " this
        /// " with a space on each side matches "flip this face-down". MovementDrive shows the
        /// once-per-roll conversion with SingleUsePerRound.
        /// </summary>
        protected override RuleResult GetRules(RoundSequence phase) => phase switch
        {
            RoundSequence.Anytime => new()
            {
                Text = [BodyText[1].Replace(" this ", " your " + NameString + " ")]
            },
            RoundSequence.MovementDrive => new()
            { 
                Text = [BodyText[0]], SingleUsePerRound = true
            },
            _ => RuleResult.None
        };
    }

    [Name("Cadmium / Alloy Fasteners")]
    [Card(CardType.Upgrade)]
    [BuildPoint(2)]
    [Text("Increase your armor point (AP) value by 1 when constructing your car.")]
    [TechLevel(6)]
    [TechCapability(TechCapabilities.PrecisionMachining)]
    [TechCapability(TechCapabilities.AdvancedMaterials)]
    public class CadmiumAlloyFasteners : Card
    {
        /// <summary>
        /// The armor bonus is applied only at Setup, as ExtraArmor = 1.
        /// </summary>
        protected override RuleResult GetRules(RoundSequence phase) => phase switch
        {
            RoundSequence.Setup => new() { Text = [BodyText[0]], ExtraArmor = 1 },
            _ => RuleResult.None
        };
    }

    [Name("Power Plant / Shielding")]
    [Card(CardType.Upgrade)]
    [BuildPoint(2)]
    [Text("When your Power Plant takes damage, apply it to this card first.")]
    [Durability(2)]
    [TechLevel(5)]
    public class PowerPlantShielding : Card
    {
        /// <summary>
        /// IsDamageReplacement is true only for InternalDamageTarget.PowerPlant, so damage to any
        /// other internal target is not redirected to this card.
        /// </summary>
        protected override RuleResult GetRules(RoundSequence phase) => phase switch
        {
            RoundSequence.TakingDamage => new()
            {
                Text = [BodyText[0].Replace(" this ", " your " + NameString + " ")],
                IsDamageReplacement = o => o == InternalDamageTarget.PowerPlant
            },
            _ => RuleResult.None
        };
    }

    [Name("Reactive / Defense System")]
    [Card(CardType.Upgrade)]
    [BuildPoint(3)]
    [Text("Each time you are attacked, you may place a [!] token on this to add [2dB] to your defense roll.")]
    [Durability(3)]
    [TechLevel(8)]
    [TechCapability(TechCapabilities.Electronics)]
    public class ReactiveDefenseSystem : Card
    {
        /// <summary>
        /// The defense dice come from a callback rather than a fixed value because each use changes
        /// the card's state. The side and weapon arguments are not used.
        /// </summary>
        protected override RuleResult GetRules(RoundSequence phase) => phase switch
        {
            RoundSequence.CombatDefense => new()
            {
                Text = [BodyText[0].Replace(" this ", " your " + NameString + " ")],
                ExtraDefenseDiceOverride = (Car car, Sides side, WeaponCard? _) =>
                {
                    // This finds this card's entry among the car's active card statuses by
                    // matching Id. When nothing matches, FirstOrDefault yields a default element
                    // whose Value fails the CardStatus pattern, and the callback falls through to
                    // null.
                    if (car.State.Active().FirstOrDefault(o => o.Value.Card.Id == Id).Value is CardStatus plate)
                    {
                        // Each use records one point of Damage on the car's status entry for this
                        // card, so repeated defenses accumulate on the same entry.
                        plate.Damage++;
                        return RollRequest.Parse("2b");
                    }

                    // Null means this attack gets no extra defense dice from this card.
                    return null;
                },
            },
            _ => RuleResult.None
        };
    }
}
