/*
 * Helpers for statistics and for sizing chunks, built on ceiling division.
 */
using Jallalio;

namespace Jallalio;

public static partial class MathUtility
{
	public static double MarginOfError(this int @this, double desiredConfidence = 0.95)
	{
		if (@this == default)
		{
			return double.NaN;
		}

		// Only these six levels are accepted, matched by exact double equality. For 400 samples at
		// 0.95 the result is 1.96 × √(0.25/400) = 0.049.
		var cv = desiredConfidence switch
		{
			0.8 => 1.28,
			0.85 => 1.44,
			0.9 => 1.645,
			0.95 => 1.96,
			0.98 => 2.33,
			0.99 => 2.58,
			_ => throw new ArgumentOutOfRangeException(nameof(desiredConfidence))
		};

		return cv * Math.Sqrt(0.25 / @this);
	}
	public static int BalancedChunkSize(this int @this, int max)
	{
		var size = max;

		// For 10 items with max 6, two chunks are needed. Size 5 still needs only two and divides
		// 10 evenly, so the method returns 5.
		var chunks = @this.DivRoundedUp(max);

		while (@this % size > 0 && @this.DivRoundedUp(size - 1) <= chunks)
			size -= 1;

		return size;
	}

	public static int DivRoundedUp(this int @this, int divisor)
	{
		// For 10 and 4 this is (10 + (4 - 2) % 4) / 4 = 3. A zero divisor throws.
		return (@this + ((divisor - (@this % divisor)) % divisor)) / divisor;
	}
	public static int DivRoundedUp(this int @this, float divisor)
	{
		return (int)Math.Ceiling((@this + ((divisor - (@this % divisor)) % divisor)) / divisor);
	}
}
