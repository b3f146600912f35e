using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Tests.Images;

/// <summary>
/// The card, build and dashboard images written by their commands.
/// </summary>
public class ImageTests
{
    private static string TempPath(string name) => Path.Combine(Path.GetTempPath(), "cwsim-tests", name);

    /// <summary>The image's size, whether its top-left corner is see-through, and how many colours it holds.</summary>
    private static (int Width, int Height, bool CornerClear, int Colors) Look(string path)
    {
        using var image = Image.Load<Rgba32>(path);
        var colors = new HashSet<Rgba32>();
        for (var y = 0; y < image.Height; y++)
            for (var x = 0; x < image.Width; x++)
                colors.Add(image[x, y]);
        return (image.Width, image.Height, image[0, 0].A == 0, colors.Count);
    }

    [Fact]
    public void CardsRenderWritesOneCardImagePerCard()
    {
        var dir = TempPath("cards");
        var (code, _) = Cli.Run("cards", "--search", "Core.HandCannon", "--detail", "--render", dir);

        Assert.Equal(0, code);
        // A detailed card is 220 wide and as tall as a mini euro card (220 / 0.6567 = 335).
        var (width, height, cornerClear, colors) = Look(Path.Combine(dir, "Core.HandCannon.png"));
        Assert.Equal((220, 335), (width, height));
        Assert.True(cornerClear);
        Assert.True(colors > 100);
    }

    [Fact]
    public void BuildRenderWritesThePanels()
    {
        var path = TempPath("car.png");
        var (code, _) = Cli.Run("build", "tcwb455446d4x46d4xxx264a7ef3f555r3fz", "--render", path);

        Assert.Equal(0, code);
        // The widest band is the crew row of four header cards: 4 × (220 + 5) + 5, plus 5 each side.
        // Its height: front and back panels (label 30 + 5, cards 5 + 80 + 5) and the crew row (5 + 80 + 5),
        // with 5 above, 5 around and 5 between the three bands.
        var (width, height, _, colors) = Look(path);
        Assert.Equal((915, 365), (width, height));
        Assert.True(colors > 100);
    }

    [Fact]
    public void DashboardPrintsTheBoardAndDrawsIt()
    {
        var path = TempPath("dashboard.png");
        var (code, output) = Cli.Run("dashboard", "A4444A20", "--render", path, "--color", "#CC2222");

        Assert.Equal(0, code);
        Assert.Contains("Dashboard", output);
        Assert.Contains("▌10▐", output);
        var (width, height, cornerClear, colors) = Look(path);
        Assert.Equal((500, 250), (width, height));
        Assert.True(cornerClear);
        Assert.True(colors > 20);
    }

    [Fact]
    public void ColoursKeepFullChannelsAndBlendUndarkened()
    {
        Assert.Equal(System.Drawing.Color.FromArgb(255, 255, 255, 255), ColorUtility.FromHsv(0, 0, 1));
        Assert.Equal(System.Drawing.Color.FromArgb(255, 255, 0, 0), ColorUtility.FromHsv(0, 1, 1));
        // White over nothing stays white, half covering.
        Assert.Equal(System.Drawing.Color.FromArgb(128, 255, 255, 255), System.Drawing.Color.White.Blend(System.Drawing.Color.Transparent));
    }

    [Theory]
    [InlineData("XYZ")]
    [InlineData("A4444A2")]
    [InlineData("A4444A2G")]
    public void DashboardRejectsABadCode(string tcwd)
    {
        var (code, output) = Cli.Run("dashboard", tcwd);

        Assert.Equal(1, code);
        Assert.Contains("does not match expected format", output);
    }
}
