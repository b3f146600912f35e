
/*
 * Bot personalities numbered 0 to 5, each tagged with a three-character key and a display name.
 */
namespace Jallalio.CarWars
{
	public enum BotPersonality : sbyte
	{
		[Key("Des")][Name("Desperate")]		Desperate		= 0,
		[Key("Agg")][Name("Aggressive")]	Aggressive		= 1,
		[Key("Bal")][Name("Balanced")]		Balanced		= 2,
		[Key("Def")][Name("Defensive")]		Defensive		= 3,
		[Key("K12")][Name("Charles De Mar")]CharlesDeMar	= 4,
		[Key("Ubu")][Name("Good Dog")]		GoodDog			= 5,
	}
}
