/*
 * The three bot steps, numbered from 1, so the default value 0 is none of them.
 */
namespace Jallalio.CarWars
{
	public enum BotStep : sbyte
	{
		Maneuvering = 1,
		Attacking = 2,
		Defending = 3,
	}
}
