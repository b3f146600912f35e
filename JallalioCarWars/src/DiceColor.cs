
/*
 * Dice colors with one-letter display codes. The six named colors are 1 to 6, while AllHit,
 * AllSkidShield and AllWrench sit apart at 10, 20 and 30.
 */
namespace Jallalio.CarWars
{
	public enum DiceColor : byte
	{
		[Display("")] None = 0,
		[Name("Red")][Display("R")] Red = 1,
		[Name("Yellow")][Display("Y")] Yellow,
		[Name("Green")][Display("G")] Green,
		[Name("Blue")][Display("B")] Blue,
		[Name("Black")][Display("K")] Black,
		[Name("White")][Display("W")] White,
		[Display("H")] AllHit = 10,
		[Display("S")] AllSkidShield = 20,
		[Display("X")] AllWrench = 30,
	}
}
