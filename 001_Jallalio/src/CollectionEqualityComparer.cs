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
        // Uses the collection's own hash, not its contents. Collections that are equal here can
        // therefore hash differently, so this is unsuitable as a dictionary key comparer.
        return obj.GetHashCode();
    }
}
