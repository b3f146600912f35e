/*
 * Sidearm card costing a crew point rather than a build point. It uses the two-argument Attack
 * form and a Paint special, with no rule override.
 */
namespace Jallalio.CarWars.Cards.Drop;

[Name("Paint Grenades")]
[Card(CardType.Sidearm)]
[CrewPoint(1)]
[Attack(1, "rg")]
[Special(Damage.Paint)]
[Text("[X] = [P]")]
[Text("(Apply 1 _Paint_ card to the targeted side. If that side is already painted, [X] = [*].)")]
[Restriction(Restriction.Range2)]
[Restriction(Restriction.SideArcFire)]
[TechLevel(6)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
[IncompleteRules]
public class PaintGrenades : WeaponCard
{
}
