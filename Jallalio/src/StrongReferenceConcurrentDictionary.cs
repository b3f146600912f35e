/*
 * Concurrent cache that holds its values by strong reference, so an entry stays alive until it is
 * removed or cleared. Every member delegates directly to a ConcurrentDictionary and implements the
 * same interface as WeakReferenceConcurrentDictionary.
 */
using System.Collections.Concurrent;

namespace Jallalio;

public class StrongReferenceConcurrentDictionary<TKey, TValue> : IReferenceConcurrentDictionary<TKey, TValue>
    where TValue : class
{
    private ConcurrentDictionary<TKey, TValue> Cache { get; } = new();

    /// <summary>
    /// Under contention, ConcurrentDictionary may call valueFactory more than once for the same
    /// key, but only one result is stored.
    /// </summary>
    public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory) =>
        Cache.GetOrAdd(key, valueFactory);

    public bool TryAdd(TKey key, TValue value) =>
        Cache.TryAdd(key, value);

    public bool TryGetValue(TKey key, out TValue value) =>
        Cache.TryGetValue(key, out value);

    public bool TryRemove(TKey key, out TValue value) =>
        Cache.TryRemove(key, out value);

    public bool Exists(TKey key) =>
        Cache.ContainsKey(key);

    public TValue this[TKey key]
    {
        // Throws KeyNotFoundException for a missing key, unlike TryGetValue.
        get => Cache[key];
        set => Cache[key] = value;
    }

    public void Clear() =>
        Cache.Clear();

    public int Count =>
        Cache.Count;
}
