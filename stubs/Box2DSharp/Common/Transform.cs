// A stand-in for the Box2DSharp physics engine: a rigid pose, position plus rotation.
using System.Numerics;

namespace Box2DSharp.Common;

public readonly struct Transform
{
    internal Transform(Vector2 position, float angle)
    {
        Position = position;
        Cos = MathF.Cos(angle);
        Sin = MathF.Sin(angle);
    }

    internal Vector2 Position { get; }

    internal float Cos { get; }

    internal float Sin { get; }

    internal Vector2 Rotate(Vector2 v) => new(Cos * v.X - Sin * v.Y, Sin * v.X + Cos * v.Y);

    internal Vector2 Apply(Vector2 v) => Rotate(v) + Position;

    internal Vector2 ApplyInverse(Vector2 v)
    {
        var d = v - Position;
        return new(Cos * d.X + Sin * d.Y, -Sin * d.X + Cos * d.Y);
    }
}
