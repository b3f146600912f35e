using Jallalio.CarWars;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jallalio.CarWars.Tests;

/// <summary>
/// Runs the program's start as a user would, catching what it prints.
/// </summary>
public static class Cli
{
    public static (int Code, string Out) Run(params string[] args)
    {
        var output = new StringWriter();
        var (previous, previousError) = (Console.Out, Console.Error);
        Console.SetOut(output);
        Console.SetError(output);
        try
        {
            return (Program.Main(args), output.ToString());
        }
        finally
        {
            Console.SetOut(previous);
            Console.SetError(previousError);
        }
    }
}
