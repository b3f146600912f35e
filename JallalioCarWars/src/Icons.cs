/*
 * Declares an abstract base for string icons and two icon sets, each supplying one string for skid
 * shield, wrench and hit.
 */
using System.Diagnostics.CodeAnalysis;

namespace Jallalio.CarWars;

public abstract class IconSet : Icon<string>
{
	protected IconSet()
	{
	}
}

public class AsciiIconSet : IIconSet
{
	public string SkidShield => "s";
	public string Wrench => "x";
	public string Hit => "*";
}

public class FontAwesomeIconSet : IIconSet
{
	public string SkidShield => "\uF132";
	public string Wrench => "\uF0AD";
	public string Hit => "\uF006";
}
