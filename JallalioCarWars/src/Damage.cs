/*
 * Damage kinds numbered from Basic = 1, so Tire through Paint take the values 2 to 5.
 */
namespace Jallalio.CarWars
{
	public enum Damage : byte
	{
		Basic = 1,
		Tire,
		Fire,
		Blast,
		Paint,
	}
}
