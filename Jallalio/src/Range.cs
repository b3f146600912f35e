/*
 * Represents a closed range of comparable values with clamping, intersection, union, containment,
 * splitting at a point and random picks, plus a helper that cuts a uint range into consecutive
 * pieces.
 */
using System;
using System.Collections.Generic;


namespace Jallalio
{
	public static class Range
	{
		public static IEnumerable<Range<uint>> Chunk(this Range<uint> @this, uint chunkSize)
		{
			// Splitting 1..10 into chunks of 4 gives 1..4, 5..8 and 9..10, because the last piece
			// is cut off at End.
			for (var start = @this.Start; start <= @this.End; start += chunkSize)
				yield return new(start, start + Math.Min(@this.End - start + 1, chunkSize) - 1);
		}
	}

	public struct Range<T> where T : IComparable<T>
	{
		public T Start { get; }
		public T End { get; }


		static Range()
		{
		}

		public Range(T start, T end)
		{
			Start = start;
			End = end;
		}

		private static T Max(T value1, T value2)
		{
			return value1.CompareTo(value2) > 0 ? value1 : value2;
		}
		private static T Min(T value1, T value2)
		{
			return value1.CompareTo(value2) < 0 ? value1 : value2;
		}
		public T GetBoundedValue(T value)
		{
			var comparer = Comparer<T>.Default;
			// Clamps the value to the bounds, so on 1..10 the value 15 gives 10 and −3 gives 1.
			return comparer.Compare(value, Start) < 0 ? Start
			: comparer.Compare(value, End) > 0 ? End
			: value;
		}


		public Range<T> Intersect(Range<T> other)
		{
			var start = Max(Start, other.Start);
			var end = Min(End, other.End);
			return new Range<T>(start, end);
		}


		public Range<T> Union(Range<T> other)
		{
			// Covers any gap between the two ranges, so 1..3 and 7..9 give 1..9.
			var start = Min(Start, other.Start);
			var end = Max(End, other.End);
			return new Range<T>(start, end);
		}


		public bool Contains(T value)
		{
			return value.CompareTo(Start) >= 0 && value.CompareTo(End) <= 0;
		}


		public Range<T>[] Split(T value)
		{
			// Only a point strictly inside the range splits it, and both halves keep that point,
			// so 1..10 split at 4 gives 1..4 and 4..10. Any other point returns the range itself
			// alone.
			if (Contains(value) && value.CompareTo(Start) != 0 && value.CompareTo(End) != 0)
				return new Range<T>[] { new(Start, value), new(value, End) };
			return new Range<T>[] { this };
		}



		public T Random(Func<T, long> convert, Func<long, T> result)
		{
			var start = convert(Start);
			var end = convert(End);
			// The span plus one times a value in [0,1) is truncated, so 10..20 with 0.75 gives 18,
			// and End can come out, as with the int overload.
			return result(((end - start + 1) * Static<System.Random>.Do(o => o.NextDouble()) is { } diff ? (long)diff : default) + start);
		}


		public T Random(Func<T, int> convert, Func<int, T> result)
		{
			var start = convert(Start);
			var end = convert(End);
			// Next excludes its upper bound, so end + 1 is passed to let End be picked.
			return result(Static<System.Random>.Do(o => o.Next(start, end + 1)));
		}
	}
}
