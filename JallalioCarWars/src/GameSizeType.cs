
/*
 * Game size and table size choices. A and B share the values of Small and Large, so each pair is
 * interchangeable.
 */
namespace Jallalio.CarWars
{
	public enum GameSizeType : byte
	{
		[Display("Small")]	Small = 1,
		[Display("Large")]	Large = 2,
		[Display("Small")]	A = 1,
		[Display("Large")]	B = 2,
	}

	public enum GameTableSize : byte
	{
		[Display("Playmat (3' x 3')")]	Playmat3x3 = 0,
		[Display("Playmat (2' x 2')")]	Playmat2x2 = 1,
	}
}
