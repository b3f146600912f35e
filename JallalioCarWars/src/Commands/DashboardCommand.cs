/*
 * Loads a dashboard from its tcwd code and prints it as a text board; with --render it also draws
 * it in the --color colour into a PNG. An ArgumentException from loading or drawing prints its
 * message and gives exit code 1.
 */
using Jallalio.CarWars.Services;
using McMaster.Extensions.CommandLineUtils;

namespace Jallalio.CarWars.Commands;

/// <summary>
/// Shows a dashboard code (tcwd) as the text board and draws it as an image.
/// </summary>
[Command("dashboard", Description = "Show a dashboard code (tcwd) as a board, or draw it.")]
public class DashboardCommand(Renderer renderer)
{
    [Argument(0, Description = "The dashboard code PFBLRTS&: power plant, front, back, left and right armour, tires, speed, sides on fire (hex), e.g. A4444A20.")]
    public string Tcwd { get; set; } = "";

    [Option("--render", Description = "Write the dashboard image to this PNG.")]
    public string? Render { get; set; }

    [Option("--color", Description = "The dashboard's colour (hex).")]
    public string Color { get; set; } = "#CC2222";

    private int OnExecute()
    {
        try
        {
            var dashboard = new Dashboard();
            // The code is loaded before anything is printed, so a rejected code prints only the
            // error.
            dashboard.Load(Tcwd);
            Console.WriteLine(dashboard.ToDisplayString());
            if (Render is not null)
            {
                renderer.Render(dashboard, SixLabors.ImageSharp.Color.ParseHex(Color), Render);
                Console.WriteLine("Wrote " + Render);
            }
            return 0;
        }
        catch (ArgumentException e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
    }
}
