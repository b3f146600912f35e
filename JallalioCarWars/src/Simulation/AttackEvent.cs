/*
 * Records one attack: round index, From and To sides, weapon card, target car and result.
 */
using Jallalio.CarWars.Cards;

namespace Jallalio.CarWars.Simulation;

public class AttackEvent
{
    public int RoundIndex { get; init; }
    public Sides From { get; init; }
    public Card Weapon { get; init; }
    public Sides To { get; init; }
    public Car Target { get; init; }
    public AttackResult Result { get; init; }
}
