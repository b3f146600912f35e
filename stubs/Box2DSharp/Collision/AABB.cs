// A stand-in for the Box2DSharp physics engine: an axis-aligned bounding box.
using System.Numerics;

namespace Box2DSharp.Collision;

public readonly struct AABB
{
    public AABB(ref Vector2 lowerBound, ref Vector2 upperBound)
    {
        LowerBound = lowerBound;
        UpperBound = upperBound;
    }

    internal Vector2 LowerBound { get; }

    internal Vector2 UpperBound { get; }

    internal bool Overlaps(in AABB other) =>
        LowerBound.X <= other.UpperBound.X && other.LowerBound.X <= UpperBound.X &&
        LowerBound.Y <= other.UpperBound.Y && other.LowerBound.Y <= UpperBound.Y;
}
