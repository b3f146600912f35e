/*
 * Wraps a single D6 face as an immutable value with equality, ordering, rolling and display.
 * Equality and hashing depend only on the face. Ordering puts D6.Unknown after every known face.
 * Possibilites lists the six known faces for code that needs to enumerate every outcome.
 */
namespace Jallalio.CarWars;

public readonly struct Die : IComparable<Die>, IEquatable<Die>
{
    public const string Yellow = "Y";
    public const string Green = "G";
    public const string Black = "K";

    public D6 Value { get; }
    public Die(D6 pip) => Value = pip;

    public static bool operator ==(Die a, Die b) => a.Equals(b);
    public static bool operator !=(Die a, Die b) => !a.Equals(b);

    bool IEquatable<Die>.Equals(Die other)
        => EqualityComparer<D6>.Default.Equals(Value, other.Value);

    /// <summary>
    /// Unknown sorts last. Two known faces fall back to the enum's default comparer, and two
    /// Unknown dice compare equal.
    /// </summary>
    public int CompareTo(Die other)
    {
        if (Value is D6.Unknown && other.Value is not D6.Unknown) return 1;
        if (Value is not D6.Unknown && other.Value is D6.Unknown) return -1;
        return Comparer<D6>.Default.Compare(Value, other.Value);
    }

    /// <summary>
    /// Random.Next(1, 7) returns 1 to 6, since the upper bound is exclusive. The result is cast
    /// straight to D6.
    /// </summary>
    public static Die Roll() => new(Static<Random>.Do(o => (D6)o.Next(1, 7)));

    /// <summary>
    /// The D format prints the face's numeric value inside brackets. An unknown face prints as a
    /// dash padded with spaces.
    /// </summary>
    public override string ToString() => Value is not D6.Unknown ? $"[{Value:D}]" : " - ";
    public override int GetHashCode() => Value.GetHashCode();

    public override bool Equals(object? obj)
        => obj is Die other && Value == other.Value;

    /// <summary>
    /// Unknown is left out, so only the six rollable faces appear here.
    /// </summary>
    public static IEnumerable<Die> Possibilites { get; } = new Die[]
    {
        new(D6.Side1),
        new(D6.Side2),
        new(D6.Side3),
        new(D6.Side4),
        new(D6.Side5),
        new(D6.Side6),
    };
}
