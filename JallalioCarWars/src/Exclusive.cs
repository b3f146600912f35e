/*
 * Exclusive slot kinds for cards; Turret, at 1, is the only member.
 */
namespace Jallalio.CarWars
{
	public enum Exclusive : byte
	{
		Turret = 1,
	}
}
