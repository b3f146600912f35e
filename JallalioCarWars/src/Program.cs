/*
 * Entry point of the cwsim tool. Main builds the service provider and lets the command-line
 * library create the root command and its five subcommands with constructor injection, then runs
 * whatever the arguments name. Run without a subcommand, the root prints the credits, the legal
 * texts, the version string or, by default, the title.
 */
using McMaster.Extensions.CommandLineUtils;
using Jallalio.CarWars.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Jallalio.CarWars;

/// <summary>
/// The start: the root command shows the title; the subcommands reach the program's jobs.
/// </summary>
[Command("cwsim")]
[Subcommand(typeof(Commands.CardsCommand))]
[Subcommand(typeof(Commands.DiceCommand))]
[Subcommand(typeof(Commands.BuildCommand))]
[Subcommand(typeof(Commands.DashboardCommand))]
[Subcommand(typeof(Commands.SimCommand))]
public class Program
{
    public static int Main(string[] args)
    {
        // The provider is disposed when Main returns, together with the disposable services it
        // created.
        using var services = new ServiceCollection().RegisterServices().BuildServiceProvider();
        var app = new CommandLineApplication<Program>();
        // Constructor injection fills the subcommands' constructor parameters, such as CardBrowser
        // or Renderer, from the registered services.
        app.Conventions.UseDefaultConventions().UseConstructorInjection(services);
        try
        {
            // Only parsing errors such as an unknown option are turned into a message and exit
            // code 1; any other exception leaves Main.
            return app.Execute(args);
        }
        catch (CommandParsingException e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
    }

    [Option("--credits", Description = "Show the credits.")]
    public bool Credits { get; set; }

    [Option("--legal", Description = "Show the legal texts.")]
    public bool Legal { get; set; }

    [Option("--version", Description = "Show the product and version.")]
    public bool ShowVersion { get; set; }

    /// <summary>
    /// The flags are tested in order, so with several given only the first of credits, legal and
    /// version is shown.
    /// </summary>
    private void OnExecute() => Console.WriteLine(
        Credits ? Utility.Join(License.Credits, "", AdditionalCredits.Text)
        : Legal ? Utility.Join(License.Legal, "", License.SjgOnlinePolicyText, "", License.Advertisement)
        : ShowVersion ? UserAgent.String
        : License.TitleDisplay);
}
