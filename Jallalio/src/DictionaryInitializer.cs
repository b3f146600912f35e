/*
 * Lets collection-initializer syntax with KeyValuePair items build a Dictionary, because C#
 * requires an IEnumerable with a public Add for that syntax.
 */
using System.Collections;

namespace Jallalio;

public class DictionaryInitializer<TKey, TValue> : IEnumerable
{
    private Dictionary<TKey, TValue> Value { get; }

    public DictionaryInitializer()
    {
        Value = [];
    }

    /// <summary>
    /// Returns the inner dictionary itself, so later Add calls on the initializer still show up in
    /// it.
    /// </summary>
    public static implicit operator Dictionary<TKey, TValue>(DictionaryInitializer<TKey, TValue> @this)
    {
        return @this.Value;
    }

    /// <summary>
    /// Goes through Dictionary.Add, so a duplicate key throws ArgumentException.
    /// </summary>
    public void Add(KeyValuePair<TKey, TValue> value)
    {
        Value.Add(value.Key, value.Value);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable)Value).GetEnumerator();
    }
}
