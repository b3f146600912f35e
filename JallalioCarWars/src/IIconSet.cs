/*
 * Contract supplying one string each for the hit, skid/shield and wrench symbols.
 */
namespace Jallalio.CarWars
{
	public interface IIconSet
	{
		string SkidShield	{get;}
		string Wrench		{get;}
		string Hit			{get;}
	}
}
