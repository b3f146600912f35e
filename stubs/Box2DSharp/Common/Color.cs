// A stand-in for the Box2DSharp physics engine: a debug-draw colour, channels 0..1.
namespace Box2DSharp.Common;

public readonly struct Color
{
    public Color(float r, float g, float b, float a = 1)
    {
        R = r;
        G = g;
        B = b;
        A = a;
    }

    public float R { get; }

    public float G { get; }

    public float B { get; }

    public float A { get; }
}
