/*
 * Checks the sequence generators, reached by reflection, and sampling and permutation. It also
 * covers the division and chunk helpers, the margin of error, decimal truncation, Range intersect,
 * union, split and chunk, and BitArray counting across a word boundary.
 */
using System.Collections;

namespace Jallalio.CarWars.Tests.Library;

// math, sequences and probability
public class MathTests
{
    // The program has its own Jallalio.MathUtility, so the library's plain statics are reached through its assembly.
    private static IEnumerable Sequence(string name, int count) =>
        (IEnumerable)typeof(Jallalio.Sequence).Assembly.GetType("Jallalio.MathUtility")!.GetMethod(name)!.Invoke(null, [count])!;

    [Fact]
    public void SequencesCountAndSampleSpaces()
    {
        Assert.Equal(new[] { 1, 1, 2, 3, 5, 8 }, Sequence("Fibonacci", 6));
        Assert.Equal(new[] { 0, 1, 1, 2, 3, 5 }, Sequence("FibonacciZeroBased", 6));
        // Recamán: subtract n when the result stays positive and unseen, otherwise add: 6 − 4 = 2,
        // then 2 − 5 < 0 gives 2 + 5 = 7.
        Assert.Equal(new[] { 0d, 1, 3, 6, 2, 7 }, Sequence("Recaman", 6));
        Assert.Equal(new[] { 0, 1 / 5d, 1 / 4d, 1 / 3d, 2 / 5d }, Sequence("Farey", 5));

        // SampleSpace(2) on a plain sequence gives combinations without repetition: ab, ac, bc.
        Assert.Equal(new[] { "ab", "ac", "bc" }, "abc".SampleSpace(2).Select(o => string.Concat(o)));
        Assert.Equal(new[] { "abc", "acb", "bac", "bca", "cab", "cba" }, "abc".GetPermutations().Select(o => string.Concat(o)).Order());
        // By default CreateProbability samples ordered with replacement (aa, ab, ba, bb); with
        // false it samples combinations.
        Assert.Equal(new[] { "aa", "ab", "ba", "bb" }, "ab".CreateProbability().SampleSpace(2).Select(o => string.Concat(o)));
        Assert.Equal(new[] { "ab", "ac", "bc" }, "abc".CreateProbability(false).SampleSpace(2).Select(o => string.Concat(o)));
    }

    [Fact]
    public void DivisionRangesAndBits()
    {
        // 7 / 3 rounds up to 3; 6 / 3 is exactly 2.
        Assert.Equal(3, 7.DivRoundedUp(3));
        Assert.Equal(2, 6.DivRoundedUp(3));
        // With a cap of 4, 10 items use chunks of 4, while 9 items use chunks of 3 rather than 4,
        // 4, 1.
        Assert.Equal(4, 10.BalancedChunkSize(4));
        Assert.Equal(3, 9.BalancedChunkSize(4));
        // 1.96 × √(0.25 / 100) = 1.96 × 0.05 = 0.098.
        Assert.Equal(0.098, 100.MarginOfError(), 3);
        // Truncation goes toward zero: −1.239 becomes −1.23.
        Assert.Equal(-1.23m, (-1.239m).Truncate(2));

        var range = new Range<int>(1, 5);
        // [1, 5] ∩ [3, 9] is [3, 5]; X maps the range to a tuple for the comparison.
        Assert.Equal((3, 5), range.Intersect(new(3, 9)).X(o => (o.Start, o.End)));
        Assert.Equal((1, 9), range.Union(new(8, 9)).X(o => (o.Start, o.End)));
        // Splitting at 4 puts the point 4 in both halves.
        Assert.Equal(new[] { (1, 4), (4, 5) }, range.Split(4).Select(o => (o.Start, o.End)));
        // Chunk ends are inclusive, so 0–10 in fives leaves a last chunk of just 10, and a
        // single-point range is one chunk.
        Assert.Equal(new[] { (0u, 4u), (5u, 9u), (10u, 10u) }, new Range<uint>(0, 10).Chunk(5).Select(o => (o.Start, o.End)));
        Assert.Equal(new[] { (7u, 7u) }, new Range<uint>(7, 7).Chunk(5).Select(o => (o.Start, o.End)));

        var bits = new BitArray(40) { [0] = true, [33] = true, [39] = true };
        // Bits 33 and 39 lie past the first 32, and all three are counted.
        Assert.Equal(3, bits.GetCardinality());
        Assert.Equal(new[] { 0, 33, 39 }, bits.IncludedIndices());
        Assert.Equal(32, new BitArray(32, true).GetCardinality());
    }
}
