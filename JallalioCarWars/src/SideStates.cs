/*
 * Flags for the state of a side; PaintedFire is 3, which is Fire 1 combined with Painted 2.
 */
namespace Jallalio.CarWars;

[Flags]
public enum SideStates : byte
{
    [Display(" ")]
    Normal = 0,
    [Display("&")]
    Fire = 1,
    [Display("P")]
    Painted = 2,
    [Display("%")]
    PaintedFire = 3,
}
