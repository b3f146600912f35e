/*
 * Upgrade card declared wholly by attributes, with a negative crew point value and no rule
 * override.
 */
namespace Jallalio.CarWars.Cards.Crew;

[Name("Stability / Controller")]
[Card(CardType.Upgrade)]
[BuildPoint(1)]
[CrewPoint(-1)]
[Text("*You may spend 1 additional crew point (CP) when constructing your car.")]
[TechLevel(6)]
public class StabilityController : Card
{
}
