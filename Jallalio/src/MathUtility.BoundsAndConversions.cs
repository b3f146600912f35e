/*
 * Clamping and conversions between bool and numbers for the built-in numeric types, plus decimal
 * truncation to a fixed number of places. Every method either is a single expression or checks its
 * arguments and then computes, and none keeps state.
 */
namespace Jallalio;

public static partial class MathUtility
{
	/// <summary>
	/// Takes the larger of the value and min, then the smaller of that and max, so when min exceeds
	/// max the result is always max: Bound(5, 10, 3) gives Max 10, then Min 3. For float and
	/// double, a NaN in any argument comes through Math.Max or Math.Min as NaN.
	/// </summary>
	public static ulong Bound(this ulong @this, ulong min, ulong max) => Math.Min(Math.Max(@this, min), max);
	public static uint Bound(this uint @this, uint min, uint max) => Math.Min(Math.Max(@this, min), max);
	public static ushort Bound(this ushort @this, ushort min, ushort max) => Math.Min(Math.Max(@this, min), max);
	public static float Bound(this float @this, float min, float max) => Math.Min(Math.Max(@this, min), max);
	public static long Bound(this long @this, long min, long max) => Math.Min(Math.Max(@this, min), max);
	public static sbyte Bound(this sbyte @this, sbyte min, sbyte max) => Math.Min(Math.Max(@this, min), max);
	public static short Bound(this short @this, short min, short max) => Math.Min(Math.Max(@this, min), max);
	public static double Bound(this double @this, double min, double max) => Math.Min(Math.Max(@this, min), max);
	public static decimal Bound(this decimal @this, decimal min, decimal max) => Math.Min(Math.Max(@this, min), max);
	public static byte Bound(this byte @this, byte min, byte max) => Math.Min(Math.Max(@this, min), max);
	public static int Bound(this int @this, int min, int max) => Math.Min(Math.Max(@this, min), max);

	/// <summary>
	/// True for any value not equal to default(T). For their own types, the concrete overloads
	/// below are chosen over this generic one, and the nullable overloads map null to null rather
	/// than false.
	/// </summary>
	public static bool ToBoolean<T>(this T @this) where T : struct, IComparable<T> => EqualityComparer<T>.Default.Equals(@this, default) == false;
	public static bool ToBoolean(this byte @this) => @this is not 0;
	public static bool? ToBoolean(this byte? @this) => @this.HasValue ? @this.Value.ToBoolean() : default(bool?);
	public static bool ToBoolean(this short @this) => @this is not 0;
	public static bool? ToBoolean(this short? @this) => @this.HasValue ? @this.Value.ToBoolean() : default(bool?);
	public static bool ToBoolean(this int @this) => @this is not 0;
	public static bool? ToBoolean(this int? @this) => @this.HasValue ? @this.Value.ToBoolean() : default(bool?);
	public static bool ToBoolean(this long @this) => @this is not 0;
	public static bool? ToBoolean(this long? @this) => @this.HasValue ? @this.Value.ToBoolean() : default(bool?);
	public static bool ToBoolean(this decimal @this) => @this is not 0M;
	public static bool? ToBoolean(this decimal? @this) => @this.HasValue ? @this.Value.ToBoolean() : default(bool?);

	public static byte ToByte(this bool @this) => (byte)(@this ? 1 : 0);
	public static byte? ToByte(this bool? @this) => @this.HasValue ? @this.Value.ToByte() : default(byte?);

	/// <summary>
	/// Cuts toward zero instead of rounding. For 3.14159m with 2 places, whole is 3 and the
	/// fraction 0.14159 scales to 14.159, truncates to 14 and divides back to 0.14, giving 3.14.
	/// For -2.567m with 1 place the result is -2.5. The 0–28 range matches the largest scale a
	/// decimal can hold.
	/// </summary>
	public static decimal Truncate(this decimal @this, int places)
	{
		if (places < 0)
			throw new ArgumentOutOfRangeException(nameof(places), "Value must be in range 0-28.");

		if (places > 28)
			throw new ArgumentOutOfRangeException(nameof(places), "Value must be in range 0-28.");

		var whole = Math.Truncate(@this);

		if (places is 0)
			return whole;

		var scale = (decimal)Math.Pow(10, places);

		return whole + Math.Truncate((@this - whole) * scale) / scale;
	}
}
