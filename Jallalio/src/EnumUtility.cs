/*
 * Extension helpers for enums and small integers. Most enum methods look the value up in one of
 * the per-type tables on Enum<TEnum> (Color, Display, Name, Key, Order) and return the match or a
 * fallback. Other methods parse strings into enums, format an enum as number and name, and test
 * whether an integer has exactly one bit set.
 */
using System.Diagnostics.CodeAnalysis;

namespace Jallalio;

public static class EnumUtility
{
	public static string? ToColorValue<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TEnum>(
		this TEnum @this, string? fallback = null)
		where TEnum : struct, Enum =>
		Enum<TEnum>.Color.TryGetValue(@this, out var value) ? value : fallback;

	/// <summary>
	/// The ternary binds looser than ??, so a table hit wins; otherwise the result is the fallback,
	/// then the member name if the value is defined, else null.
	/// </summary>
	public static string? ToDisplayValue<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TEnum>(
		this TEnum @this, string? fallback = null)
		where TEnum : struct, Enum =>
		Enum<TEnum>.Display.TryGetValue(@this, out var value) ? value : fallback ??
		(Enum.IsDefined(@this) ? @this.ToString() : null);

	public static string? ToNameValue<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TEnum>(
		this TEnum @this, string? fallback = null)
		where TEnum : struct, Enum =>
		Enum<TEnum>.Name.TryGetValue(@this, out var value) ? value : fallback ??
		(Enum.IsDefined(@this) ? @this.ToString() : null);

	/// <summary>
	/// Unlike the display and name lookups, a miss returns null and never falls back to the member
	/// name.
	/// </summary>
	public static string? ToKeyValue<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TEnum>(
		this TEnum @this)
		where TEnum : struct, Enum =>
		Enum<TEnum>.Key.TryGetValue(@this, out var value) ? value : null;

	public static int? ToOrderIndex<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TEnum>(
		this TEnum @this)
		where TEnum : struct, Enum =>
		Enum<TEnum>.Order.TryGetValue(@this, out var value) ? value : null;

	public static TEnum? ToEnum<TEnum>(this string @this) where TEnum : struct =>
		Enum.TryParse(@this, out TEnum value) ? value : null;

	public static TEnum ToEnum<TEnum>(this string @this, TEnum @default) where TEnum : struct =>
		Enum.TryParse(@this, out TEnum value) ? value : @default;

	/// <summary>
	/// D gives the underlying number and G the member name, so a member Green with value 2 becomes
	/// 2 "Green".
	/// </summary>
	public static string ToText(this Enum @this) =>
		$"{@this:D} \"{@this:G}\"";

	/// <summary>
	/// value &amp; (value - 1) clears the lowest set bit, so only a power of two leaves zero: 8
	/// &amp; 7 is 0, giving true, but 6 &amp; 5 is 4, giving false; zero is excluded explicitly.
	/// </summary>
	public static bool IsSingleBit(this uint value) =>
		value != 0 && (value & (value - 1)) == 0;

	public static bool IsSingleBit(this byte value) =>
		value != 0 && (value & (value - 1)) == 0;

	public static bool IsSingleBit(this short value) =>
		value != 0 && (value & (value - 1)) == 0;
}
