
namespace Jallalio.CarWars
{
	/// <summary>
	/// Unknown (0) displays as a dash, while faces 1 to 6 display as bracketed numbers.
	/// </summary>
	public enum D6 : byte
	{
		[Display(" - ")] Unknown	= 0,
		[Display("[1]")] Side1		= 1,
		[Display("[2]")] Side2		= 2,
		[Display("[3]")] Side3		= 3,
		[Display("[4]")] Side4		= 4,
		[Display("[5]")] Side5		= 5,
		[Display("[6]")] Side6		= 6,
	}
}
