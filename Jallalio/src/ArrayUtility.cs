/*
 * Extension helpers for arrays: lazy fixed-size chunking into segments, a midpoint progress ratio
 * for a segment, range filling, index filtering and element conversion. It also converts between
 * sorted int arrays and comma-and-dash set notation, and slices with Python-style start, end and
 * negative-step rules. Every helper reads or writes the caller's array in place rather than
 * copying it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Jallalio;

public static class ArrayUtility
{
    [StructLayout(LayoutKind.Explicit)]
    private struct Cast
    {
        [FieldOffset(0)]
        private readonly byte[] _byteArray;

        [FieldOffset(0)]
        private readonly double[] _doubleArray;

        private Cast(byte[] source) : this()
        {
            _byteArray = source;
        }

        public static Cast From(byte[] source)
        {
            return new Cast(source);
        }

        public double[] ToDoubleArray()
        {
            return _doubleArray;
        }
    }

    /// <summary>
    /// Segments are produced lazily and only the last one can be short: length 10 with chunkSize 4
    /// gives (0,4), (4,4), (8,2).
    /// </summary>
    public static IEnumerable<ArraySegment<T>> Chunk<T>(this T[] @this, int chunkSize)
    {
        for (int i = 0; i < @this.Length; i += chunkSize)
            yield return new ArraySegment<T>(@this, i, Math.Min(@this.Length - i, chunkSize));
    }

    /// <summary>
    /// Gives the segment's midpoint as a fraction of the whole array: offset 4, count 4, length 10
    /// gives (8 + 4) / 2 / 10 = 0.6.
    /// </summary>
    public static double ProgressFactor<T>(this ArraySegment<T> @this)
    {
        if (@this.Array.Length < 1)
            return Double.NaN;
        return (@this.Offset * 2d + @this.Count) / 2d / @this.Array.Length;
    }

    public static bool IsEmpty(this Array @this)
    {
        return @this.Length == 0;
    }

    public static TResult[] CreateArray<T, TResult>(this T[] @this, Func<T, TResult> convert)
    {
        return @this.Select(convert).ToArray();
    }

    /// <summary>
    /// Writes value into positions index through index + length - 1.
    /// </summary>
    public static void SetValues<T>(this T[] @this, int index, int length, T value)
    {
        for (int i = index, n = index + length; i < n; ++i)
            @this[i] = value;
    }

    public static IEnumerable<int> Indices<T>(this T[] @this, Func<T, bool> predicate)
    {
        for (int i = 0; i < @this.Length; i++)
            if (predicate(@this[i]))
                yield return i;
    }

    /// <summary>
    /// Parses "1,3-5" into [1, 3, 4, 5]. Parts that fail to parse, such as "" or "-3" (which splits
    /// into "" and "3"), are skipped. In "1-2-3" only the first two numbers are used. A descending
    /// range like "5-3" makes Enumerable.Range throw.
    /// </summary>
    public static int[] FromSetNotation(this string @this)
    {
        List<int> values = new List<int>();
        foreach (string s in @this.Split(',')) {
            string[] range = s.Split('-');
            if (range.Length == 1 && Int32.TryParse(range[0], out int value))
                values.Add(value);
            else if (range.Length > 1 && Int32.TryParse(range[0], out value) && Int32.TryParse(range[1], out int end))
                values.AddRange(Enumerable.Range(value, end - value + 1));
        }
        return values.ToArray();
    }

    public static string ToSetNotation(this int[] @this)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < @this.Length; ++i) {
            // Each value must exceed the one before it, and -1 stands in before the first value,
            // so 0 is allowed but negatives, repeats and descending order throw.
            if (@this[i] <= (i < 1 ? -1 : @this[i - 1]))
                throw new NotSupportedException("A negative, duplicate, or unordered value was encountered.");
            // A value is written with ',' when it ends a run. It is written with '-' when it
            // starts a run, and middle values are skipped. [1,2,3,5] builds "1-3,5," and the
            // trailing comma is removed.
            if (i >= @this.Length - 1 || @this[i + 1] - 1 != @this[i]) {
                result.Append(@this[i]);
                result.Append(',');
            }
            else if (i <= 0 || @this[i - 1] + 1 != @this[i]) {
                result.Append(@this[i]);
                result.Append('-');
            }
        }
        if (result.Length > 0)
            --result.Length;
        return result.ToString();
    }

    /// <summary>
    /// A step of 0 yields nothing. For a positive step the defaults cover the whole array forward.
    /// For a negative step they start at the last element and end one before index 0, so on length
    /// 5 with step -2 the indices are 4, 2, 0.
    /// </summary>
    public static IEnumerable<T> Slice<T>(this T[] @this, int? start = null, int? end = null, int step = 1)
    {
        if (step == 0) yield break;

        int _start = 0;
        int _end   = @this.Length;
        if (step < 0)
        {
            _start = -1;
            _end   = -@this.Length - 1;
        }

        _start = start ?? _start;
        _end   = end   ?? _end;
        Func<int, int, int> indexor = (index, length) => index >= 0 ? index : index + length;

        // A start outside [-Length, Length) yields nothing rather than throwing.
        if (_start < -@this.Length || _start >= @this.Length) yield break;
        _start =  indexor(_start, @this.Length);

        if (_end < -@this.Length - 1) yield break;
        // An end past the array is clamped to Length, but an end below -Length-1 yields nothing.
        // The end -Length-1 maps to -1, which lets a negative step reach index 0.
        if (_end > @this.Length)      _end = @this.Length;
        _end = indexor(_end, @this.Length);

        if (step > 0)
        {
            if (_start > _end) yield break;
            for (int i = _start; i < _end; i += step)
                yield return @this[i];
        }
        else
        {
            if (_end > _start) yield break;
            for (int i = _start; i > _end; i += step)
                yield return @this[i];
        }
    }
}
