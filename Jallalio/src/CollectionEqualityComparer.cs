using System.Collections.Generic;

namespace Jallalio;

public class CollectionEqualityComparer<T, TElement> : EqualityComparer<T> where T : ICollection<TElement>
{
    public static readonly CollectionEqualityComparer<T, TElement> Instance = new CollectionEqualityComparer<T, TElement>();

    public IEqualityComparer<TElement> Comparer { get; }

    public CollectionEqualityComparer(IEqualityComparer<TElement> comparer = null)
    {
        Comparer    = comparer;
    }

    /// <summary>
    /// Compares elements without regard to order.
    /// </summary>
    public override bool Equals(T x, T y)
    {
        return x.UnorderedEquals(y, Comparer);
    }

    public override int GetHashCode(T obj)
    {
        // The element hashes are summed, so the order does not count and collections that are
        // equal here hash alike.
        return obj.Aggregate(0, (hash, o) => hash + (o is null ? 0 : (Comparer ?? EqualityComparer<TElement>.Default).GetHashCode(o)));
    }
}
