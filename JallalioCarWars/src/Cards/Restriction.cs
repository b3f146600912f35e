/*
 * Lists restrictions with explicit values 1 to 9, each with a Display label.
 */
namespace Jallalio.CarWars.Cards;

public enum Restriction
{
    [Display("Range 1")]
    Range1 = 1,
    [Display("Range 2")]
    Range2 = 2,
    [Display("One-Shot")]
    OneShot = 3,
    [Display("Front Only")]
    FrontOnly = 4,
    [Display("Back Only")]
    BackOnly = 5,
    [Display("Front or Back")]
    FrontOrBackOnly = 6,
    [Display("Side Arc Fire")]
    SideArcFire = 7,
    [Display("Exclusive")]
    Exclusive = 8,
    /// <summary>
    /// This Drop is 9, while CardSubtype.Drop is 8 and CardSet.Drop is 2428, so the same name
    /// stands for different values in each enum.
    /// </summary>
    [Display("Drop")]
    Drop = 9,
}
