using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Jallalio.CarWars.Assets;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Services;

public partial class PlayfieldDrawer
{
    /// <summary>
    /// The table is scaled so its longer side is maxSize pixels, with the world origin at its
    /// centre. Dashboards, when included, stand in columns of four to the right of it.
    /// </summary>
    public PlayfieldDrawer(Simulation.Game game, int maxSize, bool includeDashboards)
    {
        Game = game;
        Counter = Sequence.CreateInt32();
        var tableSize = game.Table.Size;
        Scale = maxSize / Math.Max(tableSize.Width, tableSize.Height);
        PlayfieldSize = new Size((tableSize.Width * Scale).Ceiling(), (tableSize.Height * Scale).Ceiling());
        PlayfieldCenter = new PointF(PlayfieldSize.Width / 2f, PlayfieldSize.Height / 2f);
        Font = Loader.GetFont(Loader.FontName.HackMonoRegular, maxSize / 40f);
        PlayfieldColor = System.Drawing.Color.FromArgb(32, 32, 32);
        NameAbbreviations = game.Table.Cars.Indexed().DistinctBy(o => o.Value.Object.Player.Name).ToDictionary(o => o.Value.Object.Player.Name, o => $"P{o.Index + 1}");
        IncludeDashboards = includeDashboards;
        DashboardWidth = 240;
        DashboardStates = game.Table.Cars.ToDictionary(o => o.Object, _ => "");

        var columns = includeDashboards ? (game.Table.Cars.Count + 3) / 4 : 0;
        var rows = includeDashboards ? Math.Min(4, game.Table.Cars.Count) : 0;
        Image = new Image<Rgba32>(PlayfieldSize.Width + columns * DashboardWidth, Math.Max(PlayfieldSize.Height, rows * DashboardWidth / 2 + 4), Color.Black);
        GifImage = Image.Clone();
        GifImage.Metadata.GetGifMetadata().RepeatCount = 0;
    }

    /// <summary>The table as it stands, drawn as a frame is.</summary>
    internal Image<Rgba32> Snapshot()
    {
        DrawFrame();
        return Image;
    }

    /// <summary>The car's dashboard image; a wrecked car's colour is darkened as its car is.</summary>
    private static Image<Rgba32> CreateImage(Dashboard dashboard, System.Drawing.Color color, bool wrecked, string label, int width) =>
        Renderer.CreateImage(dashboard, (wrecked ? ColorUtility.Mix(color, System.Drawing.Color.Black, GoldenRatio.AF) : color).To6(), label, width);
}
