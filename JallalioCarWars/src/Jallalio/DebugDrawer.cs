/*
 * Renders Box2D debug drawing into an in-memory ImageSharp image and collects each rendered step
 * as a frame of a looping GIF. The supplied draw callback runs on each Next call, after which the
 * image is copied into the GIF, the frame counter advances and the image is cleared to black. Save
 * renders one more frame, then writes the GIF and that last frame as a PNG. The drawing methods
 * map world coordinates to pixels by scaling, negating Y and offsetting by the image centre, and
 * Dispose releases both images.
 */
using System.Numerics;
using Box2DSharp.Common;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using Color = Box2DSharp.Common.Color;
using IDrawer = Box2DSharp.Common.IDrawer;

namespace Jallalio;

public class DebugDrawer : IDrawer, IDisposable, IDrawFrameStepper
{
	
	/// <summary>
	/// Counts steps passed through Next; Save does not advance it.
	/// </summary>
	private ISequence<int> Counter { get; } = Sequence.CreateInt32();

	public DrawFlag Flags { get; set; }

	private Action DrawFrame { get; }

	private Image<Rgba32> Image { get; }

	private Image<Rgba32> GifImage { get; }

	private Vector2 Center { get; }

	private float Scale { get; }

	internal DebugDrawer(Action draw, int width, int height, float scale = 1)
	{
		
		this.DrawFrame = draw;
		(int w, int h) = ((int)MathF.Ceiling(width * scale), (int)MathF.Ceiling(height * scale));
		
		this.Image = new(w, h, (Rgba32)SixLabors.ImageSharp.Color.Black);
		this.Center = new(w / 2f, h / 2f);
		this.Scale = scale;
		
		// The GIF starts from a copy of the blank black image, so its first frame is empty; a
		// repeat count of 0 makes the GIF loop forever.
		this.GifImage = Image.Clone();
		(GifImage.Metadata.GetGifMetadata()).RepeatCount = 0;

	}

	public void Dispose()
	{
		this.Image?.Dispose();
		this.GifImage?.Dispose();
	}

	private void AdvanceFrame()
	{
		GifImage.Frames.AddFrame(this.Image.Frames.RootFrame);
	}

	public void Next(float _)
	{
		// The image is captured after drawing and cleared only afterwards, so each GIF frame holds
		// one step's drawing and the next step starts on black.
		this.DrawFrame();
		this.AdvanceFrame();
		this.Counter.Next();
		this.Image.Mutate(o =>
		{
			o.Clear(SixLabors.ImageSharp.Color.Black);
		});
	}

	public void Save(string path)
	{
		
		// Unlike Next, the image is not cleared afterwards, so the PNG written below shows this
		// final frame.
		this.DrawFrame();
		this.AdvanceFrame();
		
		// GIF delays are in hundredths of a second, so every frame shows for a quarter second.
		foreach(ImageFrame<Rgba32> frame in GifImage.Frames)frame.Metadata.GetGifMetadata().FrameDelay = 25;
		
		string dir = System.IO.Path.GetDirectoryName(path) ?? "";
		if(!string.IsNullOrWhiteSpace(dir)) Directory.CreateDirectory(dir);
		
		// The extension is dropped and suffixes are added: "out/run.png" becomes
		// "out/run-debugdraw.gif" and "out/run-debugdraw.png".
		string newPath = System.IO.Path.Combine(dir, System.IO.Path.GetFileNameWithoutExtension(path) ?? "");
		
		this.GifImage.SaveAsGif(newPath + "-debugdraw.gif");
		this.Image.SaveAsPng(newPath + "-debugdraw.png");
		
	}

	/// <summary>
	/// Passes the Box2D colour's float components straight through as an RGBA vector.
	/// </summary>
	private static SixLabors.ImageSharp.Color To(Color color) => (SixLabors.ImageSharp.Color)new Vector4(color.R, color.G, color.B, color.A);

	[Obsolete]
	public void DrawCircle(in Vector2 center, float radius, in Color color)
	{
		
		// A world point (2, 3) at scale 10 on a 200 by 100 image lands at pixel (120, 20), because
		// Y is negated to grow downward.
		var transformedCenter = this.Center + new Vector2(center.X * this.Scale, -center.Y * this.Scale);
		var pc = To(color);
		EllipsePolygon circle = new(transformedCenter.X, transformedCenter.Y, radius * this.Scale);
		// Outlines use a pen as wide as the scale factor.
		this.Image.Mutate(o => o.Draw(pc, this.Scale, circle));
		
	}

	public void DrawPoint(in Vector2 position, float size, in Color color)
	{
		
		Vector2 transformed = this.Center + Box2DUtility.InvertY(position) * this.Scale;
		SixLabors.ImageSharp.Color pc = To(color);
		// The point size is scaled and used as the circle's radius.
		EllipsePolygon circle = new(transformed.X, transformed.Y, size * this.Scale);
		this.Image.Mutate(o => o.Fill(pc, circle));
		
	}

	[Obsolete]
	public void DrawPolygon(Span<Vector2> vertices, int vertexCount, in Color color)
	{
		// Only the first vertexCount vertices are used, and the outline closes back to the first
		// vertex.
		var points = vertices.Slice(0, vertexCount).ToArray().Select(o => this.Center + new Vector2(o.X * this.Scale, -o.Y * this.Scale)).Select(o => new PointF(o.X, o.Y)).ToArray();
		var pc = To(color);
		Polygon p = new(new LinearLineSegment(points));
		this.Image.Mutate(o => o.Draw(pc, this.Scale, p));
	}

	[Obsolete]
	public void DrawSegment(in Vector2 p1, in Vector2 p2, in Color color)
	{
		var pc = To(color);
		var start = this.Center + new Vector2(p1.X * this.Scale, -p1.Y * this.Scale);
		var end = this.Center + new Vector2(p2.X * this.Scale, -p2.Y * this.Scale);
		Polygon p = new(new LinearLineSegment(new PointF(start.X, start.Y), new PointF(end.X, end.Y)));
		this.Image.Mutate(o => o.Draw(pc, this.Scale, p));
	}

	[Obsolete]
	public void DrawSolidCircle(in Vector2 center, float radius, in Vector2 axis, in Color color)
	{
		var transformedCenter = this.Center + new Vector2(center.X * this.Scale, -center.Y * this.Scale);
		var pc = To(color);
		// The axis argument is not drawn; only the filled disc is.
		EllipsePolygon circle = new(transformedCenter.X, transformedCenter.Y, radius * this.Scale);
		this.Image.Mutate(o => o.Fill(pc, circle));
	}

	[Obsolete]
	public void DrawSolidPolygon(Span<Vector2> vertices, int vertexCount, in Color color)
	{
		var points = vertices.Slice(0, vertexCount).ToArray().Select(o => this.Center + new Vector2(o.X * this.Scale, -o.Y * this.Scale)).Select(o => new PointF(o.X, o.Y)).ToArray();
		var pc = To(color);
		Polygon p = new(new LinearLineSegment(points));
		this.Image.Mutate(o => o.Fill(pc, p));
	}

	/// <summary>
	/// Transforms produce no drawing.
	/// </summary>
	public void DrawTransform(in Transform xf) { }

	/// <summary>
	/// Interface members forward to the public methods above.
	/// </summary>
	void IDrawer.DrawPolygon(Span<Vector2> vertices, int vertexCount, in Color color) => this.DrawPolygon(vertices, vertexCount, in color);
	void IDrawer.DrawSolidPolygon(Span<Vector2> vertices, int vertexCount, in Color color) => this.DrawSolidPolygon(vertices, vertexCount, in color);
	void IDrawer.DrawCircle(in Vector2 center, float radius, in Color color) => this.DrawCircle(in center, radius, in color);
	void IDrawer.DrawSolidCircle(in Vector2 center, float radius, in Vector2 axis, in Color color) => this.DrawSolidCircle(in center, radius, in axis, in color);
	void IDrawer.DrawSegment(in Vector2 p1, in Vector2 p2, in Color color) => this.DrawSegment(in p1, in p2, in color);
	void IDrawer.DrawTransform(in Transform xf) => this.DrawTransform(in xf);
	void IDrawer.DrawPoint(in Vector2 p, float size, in Color color) => this.DrawPoint(in p, size, in color);
	
}
