/*
 * Helpers for boolean sequences, BitArray bit counting and combining, and flag tests on bytes and
 * ints.
 */
using System;
using System.Collections;
using System.Linq;

namespace Jallalio;

public static class BitUtility
{
    public static bool? HomogeneousValue(this System.Collections.Generic.IEnumerable<bool> @this, bool? @default = null)
    {
        if (@this.Any())
        {
            var first = @this.First();
            if (!@this.Skip(1).All(o => o == first)) return null;
            return first;
        }
        return @default;
    }

    public static System.Collections.Generic.IEnumerable<int> IncludedIndices(this BitArray @this)
    {
        for (int i = 0; i < @this.Length; ++i)
            if (@this[i])
                yield return i;
    }

    [Obsolete("Use GetCardinality() instead")]
    public static int IncludedCount(this BitArray @this)
    {
        int count = 0;
        for (int i = 0; i < @this.Length; i++)
            if (@this[i])
                ++count;
        return count;
    }

    public static int GetCardinality(this BitArray @this)
    {
        // One int holds 32 bits; the extra slot keeps Length / 32 + 1 large enough for the partial
        // last word.
        int[] array = new int[(@this.Length >> 5) + 1];
        ((ICollection) @this).CopyTo(array, 0);
        // Clears bits at or above Length in the last word. For length 40, 40 % 32 = 8 keeps the
        // low 8 bits. When Length is a multiple of 32 the mask is 0, which zeroes the extra slot.
        array[array.Length - 1] &= ~(-1 << (@this.Length % 32));
        int count = 0;
        for (int i = 0; i < array.Length; ++i)
        {
            int v = array[i];
            // Parallel bit count: it sums bits in pairs, then in groups of four, then per byte,
            // and the multiply adds the four byte counts into the top byte.
            v  -= v >>  1 & 0x55555555;
            v   = (v & 0x33333333) + (v >>  2 & 0x33333333);
            v   = ( (v       + (v >> 4)       ) & 0x0f0f0f0f ) * 0x01010101 >> 24;
            count += v;
        }
        return count;
    }

    public static BitArray Or(this System.Collections.Generic.IEnumerable<BitArray> @this)
    {
        // Copies the first array because BitArray.Or changes and returns its receiver, so no input
        // is modified. An empty sequence gives an empty BitArray, and differing lengths make
        // BitArray throw.
        return @this.Skip(1).Aggregate(new BitArray(@this.FirstOrDefault() ?? new BitArray(0)), (a, o) => a.Or(o));
    }

    public static BitArray And(this System.Collections.Generic.IEnumerable<BitArray> @this)
    {
        return @this.Skip(1).Aggregate(new BitArray(@this.FirstOrDefault() ?? new BitArray(0)), (a, o) => a.And(o));
    }

    public static bool IsAll(this BitArray @this, bool value) => @this.Cast<bool>().All(o => o == value);
    public static bool IsAny(this BitArray @this, bool value) => @this.Cast<bool>().Any(o => o == value);

    public static bool HasFlags(this byte @this, byte value) => (@this & value) == value;
    public static bool HasFlags(this int @this, int value) => (@this & value) == value;
}
