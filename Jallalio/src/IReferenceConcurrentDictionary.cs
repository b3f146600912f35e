namespace Jallalio;

/// <summary>
/// The common contract of the strong and weak reference concurrent dictionaries.
/// </summary>
public interface IReferenceConcurrentDictionary<TKey, TValue>
    where TValue : class
{
    TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory);

    bool TryAdd(TKey key, TValue value);

    bool TryGetValue(TKey key, out TValue value);

    bool TryRemove(TKey key, out TValue value);

    bool Exists(TKey key);

    TValue this[TKey key] { get; set; }

    void Clear();

    int Count { get; }
}
