/*
 * Holds counts of three icon kinds (hit, skid shield, wrench) as signed bytes, plus flags that
 * force zero counts to print, and parses and prints them. Parse runs text through a regex that
 * yields one counter per token. The private constructor converts each counter to an IconCount and
 * sums them with the + operator. IsMatchOrMore and ToMatched compare a count against a target, and
 * the string methods render either repeated glyphs or count-and-bracket tokens.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace Jallalio.CarWars;

[DebuggerDisplay("({this.GetType().ToString(),nq}) {this.ToString(),nq}")]
public readonly struct IconCount
{
	public static IconCount None { get; } = default;

	private IconCount(IEnumerable<Counter<IconType>>? symbols)
	{
		// A null input, like an empty sequence, leaves every count at zero.
		var sum = symbols?.Select(o => (IconCount)o).X(o => Sum(o));

		IncludeZero = sum?.IncludeZero ?? default;
		Hit = sum?.Hit ?? 0;
		SkidShield = sum?.SkidShield ?? 0;
		Wrench = sum?.Wrench ?? 0;
	}

	#region Regex

	private static IEnumerable<Counter<IconType>> ParseCounterRegex(string? value)
	{
		// Each match is an optional count of up to two digits, then an optional icon character,
		// optionally bracketed and preceded by "+" or whitespace. The character class holds every
		// character of every mapping key. Both parts are optional, so empty matches occur and are
		// skipped below.
		var matches = Regex.Matches(value ?? "", $@"(?:(^|\s*\+?)\s*\[?)(?<count>\d{{0,2}})(?:\s*)((?<icon>[{StringUtility.EscapeRegexPattern(string.Concat(IconTypeMapping.Keys))}]))?(?:($|\]?\s*))", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

		foreach (var symbol in matches
			.Where(static o => o.Success))
		{
			if (symbol.Groups["icon"]!.Success)
			{
				// An icon with no digits before it counts as one, and the two-digit limit keeps
				// the count within sbyte range.
				yield return new(IconTypeMapping[symbol.Groups["icon"]!.Value], (symbol.Groups["count"]?.Value.NullIfWhitespace() ?? "1").X(int.Parse));
			}
			else if (symbol.Groups["count"]!.Success && symbol.Groups["count"]!.Value.NullIfWhitespace() is { } countText && int.TryParse(countText, out var count))
			{
				// A number with no icon is yielded with the enum's zero value as its type.
				yield return new(0, count);
			}
		}
	}

	#endregion
	#region Parse

	public static IconCount Parse(string? value) =>
		new(ParseCounterRegex(value));

	#endregion
	#region Conversions

	/// <summary>
	/// Keys the display form and key form of every IconType, ignoring case. The dictionary
	/// constructor throws on a duplicate key, so these forms must be distinct across all values.
	/// </summary>
	private static IReadOnlyDictionary<string, IconType> IconTypeMapping =
		new Dictionary<string, IconType>(typeof(IconType).GetEnumValues()
			.Cast<IconType>()
			.SelectMany(o => new KeyValuePair<string, IconType>[]
			{
				new(o.ToDisplayValue(), o),
				new(o.ToKeyValue(), o),
			}),
			StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// Only the field matching the counter's type gets its count, which is one when the count is
	/// null. IncludeZero is never set here, so parsed values keep its default.
	/// </summary>
	public static implicit operator IconCount(Counter<IconType> @this) =>
		new()
		{
			Hit = (sbyte)(@this.Type == IconType.Hit ? @this.Count ?? 1 : 0),
			SkidShield = (sbyte)(@this.Type == IconType.SkidShield ? @this.Count ?? 1 : 0),
			Wrench = (sbyte)(@this.Type == IconType.Wrench ? @this.Count ?? 1 : 0),
		};

	#endregion
	#region Operators

	/// <summary>
	/// Zero-display flags combine with bitwise OR, and counts are added and then narrowed back to
	/// sbyte.
	/// </summary>
	public static IconCount operator +(IconCount a, IconCount b) =>
		new()
		{
			IncludeZero = a.IncludeZero | b.IncludeZero,
			Hit = (sbyte)(a.Hit + b.Hit),
			SkidShield = (sbyte)(a.SkidShield + b.SkidShield),
			Wrench = (sbyte)(a.Wrench + b.Wrench),
		};

	#endregion
	#region Methods

	public bool IsNone =>
		IncludeZero == 0 && Hit == 0 && SkidShield == 0 && Wrench == 0;

	public bool IsMatchOrMore(IconCount target) =>
		Hit >= target.Hit && SkidShield >= target.SkidShield && Wrench >= target.Wrench;

	/// <summary>
	/// An empty target returns this unchanged, and any shortfall returns None. Otherwise only the
	/// counts the target asks for are kept. For example, Hit 3 and Wrench 1 against a target of Hit
	/// 2 give Hit 3 and Wrench 0.
	/// </summary>
	public IconCount ToMatched(IconCount target) =>
		target.IsNone ? this :
			IsMatchOrMore(target) is false ? None :
			new()
			{
				IncludeZero = IncludeZero,
				Hit = target.Hit > 0 && Hit >= target.Hit ? Hit : (sbyte)0,
				SkidShield = target.SkidShield > 0 && SkidShield >= target.SkidShield ? SkidShield : (sbyte)0,
				Wrench = target.Wrench > 0 && Wrench >= target.Wrench ? Wrench : (sbyte)0,
			};

	public static IconCount Sum(IEnumerable<IconCount> values) =>
		values.Aggregate(None, static (a, b) => a + b);

	#endregion
	#region Per-Entity

	public ZeroIcons IncludeZero { get; init; }
	public sbyte Hit { get; init; }
	public sbyte SkidShield { get; init; }
	public sbyte Wrench { get; init; }

	#endregion
	#region ToString

	/// <summary>
	/// A zero count yields an empty string unless its flag is set, and callers filter out the
	/// blanks. Hit 2 and Wrench 1 give "2[*] 1[X]".
	/// </summary>
	private IEnumerable<string> CountStrings()
	{
		yield return Hit != 0 || IncludeZero.HasFlag(ZeroIcons.Hit) ? $"{Hit:D}[*]" : "";
		yield return SkidShield != 0 || IncludeZero.HasFlag(ZeroIcons.SkidShield) ? $"{SkidShield:D}[$]" : "";
		yield return Wrench != 0 || IncludeZero.HasFlag(ZeroIcons.Wrench) ? $"{Wrench:D}[X]" : "";
	}

	/// <summary>
	/// Negative counts produce no glyphs here, though CountStrings still prints them. Hit 2 and
	/// Wrench 1 give "** X" after joining.
	/// </summary>
	private IEnumerable<string> IconStrings()
	{
		if (Hit > 0)
		{
			yield return string.Concat(Enumerable.Repeat("*", Hit));
		}

		if (SkidShield > 0)
		{
			yield return string.Concat(Enumerable.Repeat("$", SkidShield));
		}

		if (Wrench > 0)
		{
			yield return string.Concat(Enumerable.Repeat("X", Wrench));
		}
	}

	public string ToIconString() =>
		string.Join(" ", IconStrings());

	public string ToCountString() =>
		string.Join(" ", CountStrings()
			.Select(static o => o.NullIfWhitespace())
			.WhereNotNull());

	public override string ToString() =>
		string.Join(" ", CountStrings()
			.Select(static o => o.Trim().NullIf(string.IsNullOrEmpty))
			.WhereNotNull());

	#endregion
}
