/*
 * Pairs an enum value with an optional count and renders it as "3 Name" or just the display name.
 * Bare enum values convert implicitly with no count, and the operators scale or sum counts of one
 * enum value.
 */
using System.Diagnostics.CodeAnalysis;

namespace Jallalio;

public readonly struct Counter<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TEnum> where TEnum : struct, Enum
{
	
	public TEnum Type { get; }

	public int? Count { get; }

	public Counter(TEnum type, int value)
	{
		Type = type;
		Count = value;
	}

	private Counter(TEnum type)
	{
		Type = type;
		Count = null;
	}

	/// <summary>
	/// Falls back to "undefined" when the enum value has no display value.
	/// </summary>
	public string Name => EnumUtility.ToDisplayValue(Type) ?? "undefined";

	public override string ToString() => Count is { } count ? $"{count} {Name}" : $"{Name}";

	public static implicit operator Counter<TEnum>(TEnum @this) => new(@this);

	/// <summary>
	/// A missing count counts as one here, so 2 times a bare value gives a count of 2.
	/// </summary>
	public static Counter<TEnum> operator *(int multiple, Counter<TEnum> @this) => new(@this.Type, multiple * (@this.Count ?? 1));

	public static Counter<TEnum> operator +(Counter<TEnum> a, Counter<TEnum> b)
	{
		// Adding counters of different enum values throws rather than merging them.
		if(!Equals(a.Type, b.Type)) throw new InvalidOperationException($"Types {a.Type} and {b.Type} do name match.");
		// Missing counts add as zero.
		return new(a.Type, a.Count.GetValueOrDefault() + b.Count.GetValueOrDefault());
	}
	
}
