
namespace Jallalio.CarWars
{
	/// <summary>
	/// Hit starts at 1, and the following members number 2 and 3.
	/// </summary>
	public enum IconType : byte
	{
		/// <summary>
		/// "*"
		/// </summary>
		[Name("Hit")][Display("*")][Key("d")] Hit = 1,
		/// <summary>
		/// "$"
		/// </summary>
		[Name("Skid/Shield")][Display("$")][Key("s")] SkidShield,
		/// <summary>
		/// "X"
		/// </summary>
		[Name("Wrench")][Display("X")][Key("w")] Wrench,
	}
}
