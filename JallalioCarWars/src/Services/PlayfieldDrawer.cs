/*
 * Draws the car-combat game state into an animated GIF and can turn it into an MP4. Each Next call
 * redraws the shared Image: playfield background, status text, borders, every car inside the
 * playfield, its combat lines, and any dashboards whose state changed. It then copies that image
 * into GifImage as a new frame. Only the playfield rectangle is refilled, so dashboards drawn in
 * earlier frames stay on the image until they change. Save adds a final, longer frame, removes
 * GifImage's first frame, writes the GIF, and optionally runs ffmpeg on it.
 */
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using System.Diagnostics;
using Jallalio.CarWars.Simulation;
using FontAlias = SixLabors.Fonts.Font;
using Path = System.IO.Path;

namespace Jallalio.CarWars.Services;

public partial class PlayfieldDrawer : IDisposable, IDrawFrameStepper
{
    /// <summary>
    /// Given in playfield units and multiplied by Scale wherever it is used.
    /// </summary>
    private const float GuideLineWidth = .125f;

    private ISequence<int> Counter { get; }
    private Image<Rgba32> Image { get; }
    private Image<Rgba32> GifImage { get; }
    public bool ConvertToMp4 { get; set; }

    private float Scale { get; }
    private PointF PlayfieldCenter { get; }
    private Size PlayfieldSize { get; }
    private Simulation.Game Game { get; }
    private FontAlias Font { get; }
    private System.Drawing.Color PlayfieldColor { get; }
    private IReadOnlyDictionary<string, string> NameAbbreviations { get; }
    private bool IncludeDashboards { get; }
    private int DashboardWidth { get; }
    /// <summary>
    /// Holds the last dashboard state string drawn for each car, so unchanged dashboards are not
    /// redrawn; every car must already be a key, because the indexer is read first.
    /// </summary>
    private IDictionary<Car, string> DashboardStates { get; }

    /// <summary>
    /// Builds the round line as Rounds.Count + 1 in two digits, followed by one entry per living
    /// car. Each entry has the car's abbreviated name, the first three characters of its type code,
    /// and its control and ace token counts. A type code shorter than three characters or a name
    /// missing from NameAbbreviations throws.
    /// </summary>
    private string GetPlayfieldStatusText() =>
        Utility.Join(
            Game.RoundOrder
                .Where(o => o.Object.IsAlive)
                .Select(o => $"{NameAbbreviations[o.Object.Player.Name]} ({o.Object.Player.TypeCode[..3]})  {o.Object.Dashboard.ControlTokenCount:#0} [#]  {o.Object.Dashboard.AceTokenCount:#0} [A]")
                .Prepend($"Round {Game.Rounds.Count + 1:D2}"));

    /// <summary>
    /// Width of the image in pixels.
    /// </summary>
    public int Width => Image.Width;

    /// <summary>
    /// Height of the image in pixels.
    /// </summary>
    public int Height => Image.Height;

    public void Dispose()
    {
        Image?.Dispose();
        GifImage?.Dispose();
    }

    /// <summary>
    /// The GIF delay is in hundredths of a second, so factor 1 gives 25 (a quarter second) and
    /// Save's factor 10 gives 250.
    /// </summary>
    private void AdvanceFrame(float delayFactor = 1)
    {
        // set the frame duration
        GifImage.Frames.AddFrame(Image.Frames.RootFrame).Metadata.GetGifMetadata().FrameDelay = (25 * delayFactor).Ceiling();
    }

    /// <summary>
    /// Image rows grow downward, so simulation Y is flipped before it is mapped onto pixels.
    /// </summary>
    public PointF NegateY(PointF p) => new PointF(p.X, -p.Y);

    private void DrawFrame()
    {
        // reference colors
        var mg = Color.Parse("808080");
        var dg = Color.Parse("303030");
        var lb = Color.Parse("D0D0D0");

        var bphigh = new Pen(lb, 1f);
        var bpmid = new Pen(mg, 1f);
        var bplow = new Pen(dg, 1f);
        var status = GetPlayfieldStatusText();

        Image.Mutate(o =>
        {
            // Only the playfield area is cleared; the dashboard column to the right keeps whatever
            // was last drawn there.
            o.Fill(PlayfieldColor.To6(), new RectangleF(PointF.Empty, PlayfieldSize));
            o.DrawText(status, Font, Color.Gray.WithAlpha(GoldenRatio.BF), PointF.Empty + new SizeF(Font.Size / 2, Font.Size / 2));
            // Three nested one-pixel frames: dark at the edge, light one pixel in, mid-grey two
            // pixels in.
            o.Draw(bplow, new RectangleF(0, 0, PlayfieldSize.Width - 1, PlayfieldSize.Height - 1));
            o.Draw(bpmid, new RectangleF(2, 2, PlayfieldSize.Width - 5, PlayfieldSize.Height - 5));
            o.Draw(bphigh, new RectangleF(1, 1, PlayfieldSize.Width - 3, PlayfieldSize.Height - 3));
        });

        foreach (var c in Game.Table.Cars)
        {
            // center coordinates
            var p = PlayfieldCenter + NegateY(c.Body.GetPosition()) * Scale;
            var angle = MathUtility.FromRadians(MathUtility.NormalizeRadians(c.Body.GetAngle()));

            // A car whose center lies outside the playfield is skipped entirely, combat lines
            // included.
            if (new Rectangle(Point.Empty, PlayfieldSize).Contains(Point.Truncate(p)))
            {
                using var bumper = CreateBumperImage(c.Object);
                using var car = CreateImage(c.Object);

                // The angle is negated to match the flipped Y axis.
                bumper.Mutate(o => o.Rotate(-angle));
                car.Mutate(o => o.Rotate(-angle));

                Image.Mutate(o =>
                    {
                        // Both sprites are offset by half their size so they are centered on p;
                        // the bumper is drawn at half opacity under the car.
                        o.DrawImage(bumper, Point.Truncate(p - new PointF(bumper.Size() / 2f)), 1 / 2f);
                        o.DrawImage(car, Point.Truncate(p - new PointF(car.Size() / 2f)), 1);

                        foreach (var cd in c.Object.Combat)
                        {
                            var e = PlayfieldCenter + NegateY(cd.Target.Body.GetPosition()) * Scale;
                            var d = e - p;
                            // Each line covers the Visible fraction of the segment toward the
                            // target, and its width scales with damage: damage 4 gives exactly
                            // GuideLineWidth × Scale.
                            o.DrawLines(c.Object.Color.To6(), GuideLineWidth * Scale * cd.Damage / 4, new[] { p + d * cd.Visible.Start, p + d * cd.Visible.End });
                        }
                    });
            }
        }

        // scoreboard
        if (IncludeDashboards)
        {
            var positions = new List<(Point Position, Image<Rgba32> Dashboard)>();
            // Cars are grouped into columns of four, with each slot DashboardWidth wide and half
            // as tall. For example, car index 5 goes to column 1, row 1, at x = playfield width +
            // DashboardWidth + 4 and y = DashboardWidth / 2 + 2.
            foreach (var r in Game.Table.Cars.Indexed().Chunk(4).Indexed())
            {
                foreach (var v in r.Value.Indexed())
                {
                    var c = v.Value.Value.Object;
                    // The "X" prefix makes a car's death force a redraw even when its dashboard
                    // text is unchanged.
                    var id = (c.IsAlive ? "" : "X") + c.Dashboard.ToTcwd();
                    if (id != DashboardStates[c])
                    {
                        DashboardStates[c] = id;
                        positions.Add((new Point(PlayfieldSize.Width + r.Index * DashboardWidth + 4, v.Index * DashboardWidth / 2 + 2), CreateImage(c.Dashboard, c.Color, !c.IsAlive, $"Player {v.Value.Index + 1}", DashboardWidth - 8)));
                    }
                }
            }

            Image.Mutate(o =>
            {
                foreach (var p in positions)
                {
                    o.DrawImage(p.Dashboard, p.Position, 1);
                }
            });

            // The dashboard images are disposed only after all have been composited.
            foreach (var p in positions)
            {
                p.Dashboard.Dispose();
            }
        }
    }

    /// <summary>
    /// Fills the size with bgcolor and shapes it with CropToCard. It then cuts out a copy shrunk by
    /// 4 pixels at offset (2, 2) using DestOut, which leaves a 2-pixel outline.
    /// </summary>
    private static Image<Rgba32> CreateBorderImage(Size size, float padding, Color bgcolor)
    {
        var border = new Image<Rgba32>(size.Width, size.Height, bgcolor);

        border.Mutate(o => o.CropToCard(o.GetCurrentSize(), padding));

        using var inside = border.Clone(o => o.Resize(border.Width - 4, border.Height - 4));

        border.Mutate(o =>
        {
            o.SetGraphicsOptions(new GraphicsOptions()
            {
                Antialias = true,
                AlphaCompositionMode = PixelAlphaCompositionMode.DestOut
            });
            o.DrawImage(inside, new Point(2, 2), 1);
        });

        return border;
    }

    /// <summary>
    /// The sprite is the car's scaled length plus h1 at each end, and as tall as the rounded width,
    /// where h1 is a quarter of that width. On a transparent background, the low-x end gets small
    /// radius h1/2 corners joined by a bar. The high-x end gets radius-h1 corners joined by a
    /// block.
    /// </summary>
    private Image<Rgba32> CreateBumperImage(Car car)
    {
        var scale = Scale;

        var s = car.Size * scale;

        var color = car.Color.To6();
        var h1 = s.Width.Ceiling() / 4;
        var bumper = new Image<Rgba32>(s.Height.Ceiling() + h1 * 2, s.Width.Ceiling(), color.WithAlpha(0));
        bumper.Mutate(o =>
        {
            o.Fill(color, new EllipsePolygon(new PointF(h1, h1 / 2f), h1 / 2));
            o.Fill(color, new EllipsePolygon(new PointF(h1, s.Width - h1 / 2f), h1 / 2));
            o.Fill(color, new EllipsePolygon(new PointF(h1 + s.Height.Ceiling(), h1), h1));
            o.Fill(color, new EllipsePolygon(new PointF(h1 + s.Height.Ceiling(), s.Width - h1), h1));
            o.Fill(color, new RectangleF(h1 / 2f, h1 / 2f, h1, s.Width - h1));
            o.Fill(color, new RectangleF(s.Height.Ceiling(), h1, h1 * 2, h1 * 2));
        });
        return bumper;
    }

    /// <summary>
    /// The image is as wide as the scaled Size.Height and as tall as the scaled Size.Width, so the
    /// car's length runs along X before rotation. Dead cars are darkened toward black and get no
    /// markings. Living cars get both diagonals and a short centerline at the high-x end, drawn
    /// dark and thick and then white and thin on top.
    /// </summary>
    private Image<Rgba32> CreateImage(Car car)
    {
        var alive = car.IsAlive;
        var scale = Scale;
        var s = car.Size * scale;

        var color = car.Color;
        if (!alive)
        {
            color = ColorUtility.Mix(color, System.Drawing.Color.Black, GoldenRatio.AF);
        }

        var image = new Image<Rgba32>(s.Height.Ceiling(), s.Width.Ceiling(), color.To6());

        if (alive)
        {
            image.Mutate(o =>
            {
                o.DrawLines(Color.Black.WithAlpha(0.5f), GuideLineWidth * scale, new PointF(0, 0), new PointF(s.Height, s.Width));
                o.DrawLines(Color.Black.WithAlpha(0.5f), GuideLineWidth * scale, new PointF(s.Height, 0), new PointF(0, s.Width));
                o.DrawLines(Color.Black.WithAlpha(0.5f), GuideLineWidth * scale, new PointF(s.Height - s.Height * GoldenRatio.HalfBF / 2, s.Width / 2), new PointF(s.Height, s.Width / 2));
                o.DrawLines(Color.White.WithAlpha(0.5f), 1 / 16f * scale, new PointF(0, 0), new PointF(s.Height, s.Width));
                o.DrawLines(Color.White.WithAlpha(0.5f), 1 / 16f * scale, new PointF(s.Height, 0), new PointF(0, s.Width));
                o.DrawLines(Color.White.WithAlpha(0.5f), 1 / 16f * scale, new PointF(s.Height - s.Height * GoldenRatio.HalfBF / 2, s.Width / 2), new PointF(s.Height, s.Width / 2));
            });
        }

        return image;
    }

    /// <summary>
    /// Next arranges everything into a frame for event records.
    /// </summary>
    public void Next(float delayFactor = 1)
    {
        // draw a single frame then save it to the records
        DrawFrame();
        // The counter advances only after the frame has been stored.
        AdvanceFrame(delayFactor);

        // move to the next frame
        Counter.Next();
    }

    /// <summary>
    /// Save creates an animated GIF out of all of the consecutive frames.
    /// </summary>
    public void Save(string path)
    {
        // draw the final frame then save it to the records
        DrawFrame();
        // The final frame is held ten times longer than a normal one.
        AdvanceFrame(10);

        // GetDirectoryName can return null, for example for a root path, so an empty string stands
        // in and no directory is created.
        var directory = Path.GetDirectoryName(path) ?? "";
        if (!string.IsNullOrWhiteSpace(directory))
        {
            Directory.CreateDirectory(directory);
        }

        // concatenate the images; the blank root frame that GifImage was made with goes
        GifImage.Frames.RemoveFrame(0);
        // The extension is dropped so that the .gif and .mp4 share one base name.
        var gf = Path.Combine(directory, Path.GetFileNameWithoutExtension(path) ?? "");
        GifImage.SaveAsGif($"{gf}.gif");

        if (ConvertToMp4)
        {
            var info = new ProcessStartInfo("ffmpeg");
            // ffmpeg must be reachable by name. The pad filter rounds width and height up to even
            // numbers, which yuv420p requires, and -y overwrites an existing file.
            foreach (var argument in new[] { "-i", $"{gf}.gif", "-b:v", "0", "-preset", "slow", "-crf", "23", "-movflags", "faststart", "-pix_fmt", "yuv420p", "-vf", "pad=ceil(iw/2)*2:ceil(ih/2)*2", "-y", $"{gf}.mp4" })
            {
                info.ArgumentList.Add(argument);
            }
            // Process.Start may return null, hence the conditional wait; otherwise Save blocks
            // until encoding finishes.
            using var p = Process.Start(info);
            p?.WaitForExit();
        }
    }
}
