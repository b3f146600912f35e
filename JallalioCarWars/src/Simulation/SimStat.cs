/*
 * Lists the statistics that a simulation reports, each with a Display label and an Order value.
 */
namespace Jallalio.CarWars.Simulation;

public enum SimStat
{
    /// <summary>
    /// Values run from 0 to 12 in declaration order. Order rises by 4 from 9 to 45, jumps to 65 at
    /// FireBurns, then rises by 4 again.
    /// </summary>
    [Display("Win (%)"), Order(9)]
	Win,

    [Display("Crew Durability Remaining / Game"), Order(13)]
	Crew,

    [Display("Power Plant Level Remaining / Game"), Order(17)]
	PowerPlantLevel,

    [Display("Combat Rating"), Order(21)]
	CombatRating,

    [Display("Attacks with Mounted Weapon (%)"), Order(25)]
	MountedWeaponAttackPercent,

    [Display("Attack Hits (%)"), Order(29)]
	AttackHitPercent,

    [Display("Leftover Control / Round"), Order(33)]
	LeftoverControl,

    [Display("Leftover Ace / Round"), Order(37)]
	LeftoverAce,

    [Display("Tire Level Remaining / Game"), Order(41)]
	TireLevel,

    [Display("Damage Cards Drawn / Game"), Order(45)]
	DamageCardsDrawn,

    [Display("Fire Burns / Game"), Order(65)]
	FireBurns,

    [Display("Out of Control / Game"), Order(69)]
	OutOfControl,

    [Display("Average Speed"), Order(73)]
	AverageSpeed,
}
