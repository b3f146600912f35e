/*
 * Runs the command-line entry with no arguments, with --credits, --legal and --version, and with
 * an unknown option, then checks the exit codes and key text.
 */
namespace Jallalio.CarWars.Tests;

public class StartTests
{
    [Fact]
    public void TitleCreditsLegalAndVersionArePrinted()
    {
        var (code, title) = Cli.Run();
        Assert.Equal(0, code);
        Assert.Contains("Copyright (c) 2022-2023 Jordan Pike.", title);

        var credits = Cli.Run("--credits").Out;
        Assert.All(new[] { "Box2DSharp", "CommandLineUtils", "ImageSharp", "\"Hack\" font" }, o => Assert.Contains(o, credits));

        Assert.Contains("THE SOFTWARE IS PROVIDED \"AS IS\"", Cli.Run("--legal").Out);
        // The --version output begins with UserAgent.ProductVersion.
        Assert.StartsWith(UserAgent.ProductVersion, Cli.Run("--version").Out);
    }

    [Fact]
    public void UnknownOptionIsAUsageError()
    {
        var (code, output) = Cli.Run("--bogus");
        // An unknown option exits with 1 and a message that names the option.
        Assert.Equal(1, code);
        Assert.Contains("Unrecognized option '--bogus'", output);
    }
}
