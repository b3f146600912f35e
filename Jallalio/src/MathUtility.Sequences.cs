/*
 * Lazy generators for the first count terms of four sequences. A count of zero or less yields
 * nothing, except for Farey, which always yields its first term, 0.
 */
namespace Jallalio;

public static partial class MathUtility
{
	public static IEnumerable<int> FibonacciZeroBased(int count)
	{
		if (count > 0)
		{
			var i = default(int);

			yield return i;

			if (count > 1)
			{
				var j = 1;

				yield return j;

				for (var k = 2; k < count; k += 1)
				{
					// i and j leapfrog: even steps overwrite i and odd steps overwrite j, each
					// with the sum of the two, so the output runs 0, 1, 1, 2, 3, 5.
					yield return k % 2 != 0 ? j = i + j : i = j + i;
				}
			}
		}
	}
	public static IEnumerable<int> Fibonacci(int count)
	{
		var i = 0;

		if (count > 0)
		{
			var j = 1;

			yield return j;

			for (var k = 1; k < count; k += 1)
			{
				yield return k % 2 != 0 ? i = i + j : j = j + i;
			}
		}
	}
	public static IEnumerable<double> Recaman(int count)
	{
		if (count > 0)
		{
			var i = 0d;

			yield return i;

			if (count > 1)
			{
				var s = new HashSet<double> { i };

				for (var j = 1; j < count; j += 1)
				{
					var k = i - j;

					// Steps back by j when the result is non-negative and not seen before,
					// otherwise steps forward: 0, 1, 3, 6, 2, 7.
					yield return i = k >= 0 && s.Contains(k) == false ? k : i + j;

					s.Add(i);
				}
			}
		}
	}
	public static IEnumerable<double> Farey(int count)
	{
		var s = Tuple.Create(0, 1, 1, count);

		yield return (double)s.Item1 / s.Item2;

		for (var i = 1; i < count; i += 1)
		{
			// The tuple holds the last two fractions a/b and c/d, and k picks the next one, so
			// count 5 yields 0, 0.2, 0.25, 0.333…, 0.4.
			var k = (count + s.Item2) / s.Item4;

			s = Tuple.Create(s.Item3, s.Item4, k * s.Item3 - s.Item1, k * s.Item4 - s.Item2);

			yield return (double)s.Item1 / s.Item2;
		}
	}
}
