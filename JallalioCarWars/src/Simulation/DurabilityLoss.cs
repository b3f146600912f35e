/*
 * Mutable integer tallies of durability lost, one for each damageable part of a car.
 */
namespace Jallalio.CarWars.Simulation;

public class DurabilityLoss
{
    public int Armor { get; set; }
    public int Structure { get; set; }
    public int Weapon { get; set; }
    public int Accessory { get; set; }
    public int Crew { get; set; }
    public int Tires { get; set; }
    public int PowerPlant { get; set; }
}
