/*
 * Concurrent cache that holds its values through weak references, so an entry may outlive its
 * collected value. Writes wrap values with ToWeakReference, and reads unwrap them with ToTarget.
 * Prune drops entries whose target is gone. Count calls Prune, so reading Count also modifies the
 * cache and scans every key.
 */
using System.Collections.Concurrent;
using Jallalio.Diagnostics;

namespace Jallalio;

public class WeakReferenceConcurrentDictionary<TKey, TValue> : IReferenceConcurrentDictionary<TKey, TValue>
    where TValue : class
{
    private ConcurrentDictionary<TKey, WeakReference<TValue>> Cache { get; } = new();

    public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory) =>
        Cache.GetOrAdd(key, o => valueFactory?.Invoke(o)?.ToWeakReference())?.ToTarget();

    public bool TryAdd(TKey key, TValue value) =>
        Cache.TryAdd(key, value?.ToWeakReference());

    public bool TryGetValue(TKey key, out TValue value)
    {
        if (Cache.TryGetValue(key, out var target))
        {
            if (target.TryGetTarget(out value))
                return true;
            // Drops the dead entry so that a later TryAdd for this key can succeed; a live value
            // stored meanwhile under the key is kept.
            Cache.TryRemove(KeyValuePair.Create(key, target));
        }

        value = default;
        return false;
    }

    /// <summary>
    /// Returns true whenever the key was present, even if its value had already been collected.
    /// </summary>
    public bool TryRemove(TKey key, out TValue value)
    {
        if (Cache.TryRemove(key, out var target))
        {
            value = target?.ToTarget();
            return true;
        }

        value = default;
        return false;
    }

    /// <summary>
    /// Only checks the key, so it returns true for an entry whose value has been collected.
    /// </summary>
    public bool Exists(TKey key) =>
        Cache.ContainsKey(key);

    public TValue this[TKey key]
    {
        get => Cache[key]?.ToTarget();
        set => Cache[key] = value?.ToWeakReference();
    }

    public int Prune()
    {
        using var indent = Indent.Message();
        // Works on a snapshot of the keys, so keys added meanwhile wait for a later pass.
        var keys = Cache.Keys.ToArray();
        for (var i = 0; i < keys.Length; i++)
        {
            var key = keys[i];
            if (Cache.TryGetValue(key, out var target))
                if (!target.TryGetTarget(out var item) || item is null)
                    Cache.TryRemove(KeyValuePair.Create(key, target));
        }

        return Cache.Count;
    }

    public void Clear() =>
        Cache.Clear();

    public int Count =>
        Prune();
}
