/*
 * Three bit flags with no zero member; all three together make 7.
 */
namespace Jallalio.CarWars;

[Flags]
public enum ZeroIcons : byte
{
    Hit = 1 << 0,
    SkidShield = 1 << 1,
    Wrench = 1 << 2,
}
