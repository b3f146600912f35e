/*
 * Generates combinatorial sequences: k-element combinations that keep input order, every
 * permutation of a sequence, and, through Probability<T>, samples of n items drawn with or without
 * replacement. Permutations are indexed from 0 to n!−1. GenerateSequence turns each index into
 * factorial-base digits, and GeneratePermutation applies those digits as swaps on a copy of the
 * input. Results are produced lazily, so the source is read again as each result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;

namespace Jallalio
{
	public static class Probability
	{
		/// <summary>
		/// Create a probabilitly set using an IEnumerable<typeparamref name="T"/> with replacement.
		/// </summary>
		public static Probability<T> Create<T>(IEnumerable<T> set)
		{
			return new(set, true);
		}

		public static Probability<T> CreateProbability<T>(this IEnumerable<T> @this, bool withReplacement = true)
		{
			// Unlike Create, this copies the source to an array, so later changes to the source
			// are not seen.
			return new(@this.ToArray(), withReplacement);
		}


		private static IEnumerable<T> Prepend<T>(this IEnumerable<T> @this, T first)
		{
			yield return first;
			foreach (var element in @this)
				yield return element;
		}

		public static IEnumerable<IEnumerable<T>> SampleSpace<T>(this IEnumerable<T> elements, int k)
		{
			if (k == 0)
				return Enumerable.Repeat(Enumerable.Empty<T>(), 1);

			// Each element is followed by the combinations of the elements after it, so {a,b,c}
			// with k 2 gives ab, ac, bc, and k 0 yields one empty sequence.
			return elements.SelectMany((e, i) =>
				SampleSpace(elements.Skip(i + 1), k - 1)
				.Select(c => c.Prepend(e)));
		}


		public static IEnumerable<IEnumerable<T>> GetPermutations<T>(this IEnumerable<T> @this)
		{
			var array = @this as T[] ?? @this.ToArray();
			var factorials = Enumerable.Range(0, array.Length + 1).Select(Factorial).ToArray();

			for (var i = 0L; i < factorials[array.Length]; i++)
				yield return GeneratePermutation(array, GenerateSequence(i, array.Length - 1, factorials));
		}


		private static IEnumerable<T> GeneratePermutation<T>(T[] array, IReadOnlyList<int> sequence)
		{
			var clone = (T[])array.Clone();
			for (var i = 0; i < clone.Length - 1; i++)
				(clone[i], clone[i + sequence[i]]) = (clone[i + sequence[i]], clone[i]);
			return clone;
		}


		/// <summary>
		/// For three elements, number 5 gives the digits 5/2 = 2 and then 1/1 = 1, and the swaps
		/// 0↔2 and 1↔2 turn abc into cba and then cab.
		/// </summary>
		private static int[] GenerateSequence(long number, int size, IReadOnlyList<long> factorials)
		{
			var sequence = new int[size];
			for (var j = 0; j < sequence.Length; j++)
			{
				var fact = factorials[sequence.Length - j];
				sequence[j] = (int)(number / fact);
				number = (int)(number % fact);
			}
			return sequence;
		}

		/// <summary>
		/// Starts at n and multiplies by 1 through n−1, so 4 gives 4·1·2·3 = 24.
		/// </summary>
		private static long Factorial(int n)
		{
			var nFac = (long)n;
			for (var i = 1; i < n; i++)
				nFac *= i;
			return nFac;
		}
	}

	/// <summary>
	/// Calculate and generate count versions
	/// </summary>
	public class Probability<T>
	{
		/// <value>The set.</value>
		private IEnumerable<T> Set { get; }

		/// <summary>
		/// If true, it can be seen more than once in the probability set.
		/// </summary>
		/// <value>The with replacement.</value>
		private bool WithReplacement { get; }

		/// <summary>
		/// Create passes the caller's sequence as is, so it is enumerated again on each sampling.
		/// </summary>
		internal Probability(IEnumerable<T> set, bool withReplacement)
		{
			Set = set;
			WithReplacement = withReplacement;
		}

		private static IEnumerable<T> Prepend(T first, IEnumerable<T> remaining)
		{
			yield return first;
			foreach (var value in remaining)
			{
				yield return value;
			}
		}
		/// <summary>
		/// With replacement every level walks the whole set, so {a,b} with n 2 gives aa, ab, ba,
		/// bb.
		/// </summary>
		private IEnumerable<IEnumerable<T>> CreateSample(byte n, int depth)
		{
			if (n > 0)
			{
				// Without replacement, each level starts after the element taken by the level above,
				// so {a,b,c} with n 2 gives ab, ac, bc.
				foreach (var (outer, index) in Set.Select((o, i) => (o, i)).Skip(WithReplacement ? 0 : depth))
					foreach (var inner in CreateSample((byte)(n - 1), index + 1))
						yield return Prepend(outer, inner);
			}
			else
				yield return Enumerable.Empty<T>();
		}


		public IEnumerable<IEnumerable<T>> SampleSpace(int n)
		{
			return CreateSample((byte)n, 0);
		}

	}
}
