/*
 * Immutable pair of value-type coordinates. The internal factory lets callers in this assembly
 * infer T from the arguments.
 */
namespace Jallalio;

internal static class Point
{
    public static Point<T> Create<T>(T x, T y)
        where T : struct =>
        new(x, y);
}

public struct Point<T>
    where T : struct
{
    internal Point(T x, T y)
    {
        X = x;
        Y = y;
    }

    public T X { get; }
    public T Y { get; }
}
