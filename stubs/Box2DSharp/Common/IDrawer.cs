// A stand-in for the Box2DSharp physics engine: the debug-draw target and what it draws.
using System.Numerics;

namespace Box2DSharp.Common;

[Flags]
public enum DrawFlag
{
    DrawShapeBit = 1
}

public interface IDrawer
{
    DrawFlag Flags { get; set; }

    void DrawPolygon(Span<Vector2> vertices, int vertexCount, in Color color);

    void DrawSolidPolygon(Span<Vector2> vertices, int vertexCount, in Color color);

    void DrawCircle(in Vector2 center, float radius, in Color color);

    void DrawSolidCircle(in Vector2 center, float radius, in Vector2 axis, in Color color);

    void DrawSegment(in Vector2 p1, in Vector2 p2, in Color color);

    void DrawTransform(in Transform xf);

    void DrawPoint(in Vector2 p, float size, in Color color);
}
