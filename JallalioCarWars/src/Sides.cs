/*
 * Names each of the 16 combinations of the four single-side flags, so every value from 0 to 15 has
 * a member. Each Key is that value written as one lowercase hex digit, for example LeftRight 12 is
 * "c" and All 15 is "f".
 */
namespace Jallalio.CarWars;

[Flags]
public enum Sides : byte
{
    /// <summary>
    /// Order values rise by 7 from 525 in declaration order. Display strings do not always follow
    /// the order in the Name, for example LeftFrontRight shows "LFR".
    /// </summary>
    [Key("0"), Name("None"), Display(" "), Order(525)]
	None = 0,

    [Key("1"), Name("Front"), Display("F"), Order(532)]
	Front = 1,

    [Key("2"), Name("Back"), Display("B"), Order(539)]
	Back = 1 << 1,

    [Key("4"), Name("Left"), Display("L"), Order(546)]
	Left = 1 << 2,

    [Key("8"), Name("Right"), Display("R"), Order(553)]
	Right = 1 << 3,

    [Key("3"), Name("Front + Back"), Display("FB"), Order(560)]
	FrontBack = Front | Back,

    [Key("c"), Name("Left + Right"), Display("LR"), Order(567)]
	LeftRight = Left | Right,

    [Key("5"), Name("Front + Left"), Display("FL"), Order(574)]
	FrontLeft = Front | Left,

    [Key("9"), Name("Front + Right"), Display("FR"), Order(581)]
	FrontRight = Front | Right,

    [Key("6"), Name("Back + Left"), Display("BL"), Order(588)]
	BackLeft = Back | Left,

    [Key("a"), Name("Back + Right"), Display("BR"), Order(595)]
	BackRight = Back | Right,

    [Key("d"), Name("Front + Left + Right"), Display("LFR"), Order(602)]
	LeftFrontRight = Left | FrontRight,

    [Key("e"), Name("Back + Left + Right"), Display("RBL"), Order(609)]
	RightBackLeft = Right | BackLeft,

    [Key("7"), Name("Front + Back + Left"), Display("FLB"), Order(616)]
	FrontLeftBack = Front | BackLeft,

    [Key("b"), Name("Front + Back + Right"), Display("FRB"), Order(623)]
	FrontRightBack = Front | BackRight,

    [Key("f"), Name("All"), Display("All"), Order(630)]
	All = FrontBack | LeftRight,
}
