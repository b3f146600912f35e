/*
 * Exercises the cache, range and unordered-equality helpers, the weak and strong concurrent
 * dictionaries, the dictionary and list extensions, the observable collections and two comparers.
 * The weak-dictionary test forces garbage collection, so it relies on values created in a separate
 * non-inlined method becoming unreachable.
 */
using System.Collections.Specialized;

namespace Jallalio.CarWars.Tests.Library;

// collections and caching
public class CollectionTests
{
    [Fact]
    public void CacheHoldsWhatItWasGivenAndCollectionsCompareUnordered()
    {
        var cache = new SmartCache<string, string>();
        // GetOrAdd runs the factory only for a missing key, so the second call returns the first
        // instance and ignores "other".
        var value = cache.GetOrAdd("car", () => "Nomad");
        Assert.Same(value, cache.GetOrAdd("car", () => "other"));
        Assert.True(cache.Exists("car"));
        Assert.Equal(1, cache.Count);

        // To excludes its end and counts down when the end is below the start.
        Assert.Equal(new[] { 2, 3, 4 }, 2.To(5));
        Assert.Equal(new[] { 5, 4, 3 }, 5.To(2));
        // UnorderedEquals compares as multisets: the count of each element matters, order does
        // not, and null elements are allowed.
        Assert.True(new[] { 1, 2, 2, (int?)null }.UnorderedEquals(new int?[] { 2, null, 1, 2 }));
        Assert.False(new[] { 1, 1, 2 }.UnorderedEquals(new[] { 1, 2, 2 }));
        // A null other collection compares unequal.
        Assert.False(new[] { 1 }.UnorderedEquals(null));
        // The comparer lets a HashSet of arrays find {2, 1, 2} equal to the stored {1, 2, 2}.
        Assert.Contains(new[] { 2, 1, 2 }, new HashSet<int[]>(CollectionEqualityComparer<int[], int>.Instance) { new[] { 1, 2, 2 } });
    }

    [Fact]
    public void WeakDictionaryPrunesCollectedValuesAndStrongKeepsThem()
    {
        var weak = new WeakReferenceConcurrentDictionary<int, object>();
        var strong = new StrongReferenceConcurrentDictionary<int, object>();
        var alive = new object();
        weak[1] = alive;
        // Values created inside AddUnreachable have no lingering local reference here, so collect,
        // finalize and collect again can reclaim them.
        AddUnreachable(weak, strong);
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();

        // A collected value's key still counts as present until an access notices it.
        Assert.True(weak.Exists(2));              // a dead entry still exists until pruned
        // TryGetValue refuses the dead value and removes the entry, so the next Exists is false.
        Assert.False(weak.TryGetValue(2, out _));  // but is not handed out, and is dropped
        Assert.False(weak.Exists(2));
        // Key 2 was dropped, so TryAdd can reuse it.
        Assert.True(weak.TryAdd(2, alive));
        // The 2 matches the entries still alive, keys 1 and 2, after key 3's collected value is
        // dropped.
        Assert.Equal(2, weak.Prune());
        Assert.Same(alive, weak[1]);
        // The strong dictionary kept its value through the collections.
        Assert.True(strong.TryGetValue(2, out var kept) && kept is not null);
        // Keeps alive reachable until here, so keys 1 and 2 stay live through Prune.
        GC.KeepAlive(alive);
    }

    /// <summary>
    /// NoInlining keeps this method's new objects out of the caller's frame, so nothing there holds
    /// them during collection.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void AddUnreachable(WeakReferenceConcurrentDictionary<int, object> weak, StrongReferenceConcurrentDictionary<int, object> strong)
    {
        weak[2] = new object();
        weak.TryAdd(3, new object());
        strong[2] = new object();
    }

    [Fact]
    public void DictionaryAndListHelpers()
    {
        var counts = new Dictionary<string, int> { ["a"] = 1 };
        // Update applies the function to existing values and to the seed 100 for missing keys: a
        // becomes 1 + 10 = 11 and b becomes 100 + 10 = 110.
        counts.Update(new[] { "a", "b" }, o => o + 10, 100);
        Assert.Equal(11, counts["a"]);
        Assert.Equal(110, counts["b"]);
        // GetOrAdd returns an existing value and ignores the 6.
        Assert.Equal(5, counts.GetOrAdd("c", 5));
        Assert.Equal(5, counts.GetOrAdd("c", 6));

        var items = Enumerable.Range(0, 20).ToList();
        Assert.Equal(items, items.Shuffle().Order());
        // Pairs takes consecutive items as key and value, so the odd trailing "e" is dropped.
        Assert.Equal(new[] { "a=b", "c=d" }, new[] { "a", "b", "c", "d", "e" }.Pairs().Select(o => $"{o.Key}={o.Value}"));
        // Spaces around '=' are trimmed, and ", x" without an '=' stays in the previous value.
        Assert.Equal(new[] { "k1=v1", "k2=v2, x" }, "k1 = v1, k2 = v2, x".EnumerateValuePairs().Select(o => $"{o.Key}={o.Value}"));
        // The run 3, 4, 5 collapses to 3-5, and FromSetNotation expands it again.
        Assert.Equal("1,3-5,9", new[] { 1, 3, 4, 5, 9 }.ToSetNotation());
        Assert.Equal(new[] { 1, 3, 4, 5, 9 }, "1,3-5,9".FromSetNotation());
        // A negative step walks from the end: indexes 4, 2, 0.
        Assert.Equal(new[] { 4, 2, 0 }, new[] { 0, 1, 2, 3, 4 }.Slice(step: -2));
    }

    [Fact]
    public void ObservableCollectionsRaiseOneEventForMany()
    {
        var range = new RangeObservableCollection<int>();
        var events = new List<NotifyCollectionChangedEventArgs>();
        range.CollectionChanged += (_, e) => events.Add(e);
        // AddRange raises a single change event carrying all three items.
        range.AddRange(new[] { 1, 2, 3 });
        Assert.Equal(3, Assert.Single(events).NewItems!.Count);

        // Items from the constructor and the initializer are each put in sorted place; the
        // duplicate 3 is kept.
        var sorted = new SortedObservableCollection<int>(new[] { 1, 3, 5 }) { 4, 0, 9, 3 };
        Assert.Equal(new[] { 0, 1, 3, 4, 5, 9 }, sorted);

        var numbers = new System.Collections.ObjectModel.ObservableCollection<int> { 2, 1, 2, 1 };
        // Sort reorders the collection in place by the key selector.
        numbers.Sort(o => o);
        Assert.Equal(new[] { 1, 1, 2, 2 }, numbers);
    }

    [Fact]
    public void ComparersOrderByRule()
    {
        // PrecedenceComparer uses the first non-zero comparison, so length decides before ordinal
        // text.
        var byLengthThenText = new PrecedenceComparer<string>((a, b) => new[] { a.Length.CompareTo(b.Length), string.CompareOrdinal(a, b) });
        Assert.Equal(new[] { "b", "aa", "ab" }, new[] { "ab", "b", "aa" }.Order(byLengthThenText));
        // Strings with the "x-" prefix sort first, and the rest follow in ordinal order.
        Assert.Equal(new[] { "x-b", "a", "c" }, new[] { "c", "x-b", "a" }.Order(new PriorityComparer(StringComparison.Ordinal, "x-")));
    }
}
