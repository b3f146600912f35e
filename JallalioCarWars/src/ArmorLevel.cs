
/*
 * Armor levels from zero to twelve, each tagged with a one-character key; levels ten to twelve use
 * the letters A, B and C as keys.
 */
namespace Jallalio.CarWars
{
	public enum ArmorLevel : byte
	{
		[Key("0")] Zero		= 0,
		[Key("1")] One		= 1,
		[Key("2")] Two		= 2,
		[Key("3")] Three	= 3,
		[Key("4")] Four		= 4,
		[Key("5")] Five		= 5,
		[Key("6")] Six		= 6,
		[Key("7")] Seven	= 7,
		[Key("8")] Eight	= 8,
		[Key("9")] Nine		= 9,
		[Key("A")] Ten		= 10,
		[Key("B")] Eleven	= 11,
		[Key("C")] Twelve	= 12,
	}
}
