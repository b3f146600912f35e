/*
 * Registers the program's services in a dependency injection collection and returns it for
 * chaining. Seven are singletons shared for the container's lifetime; BotService and
 * CollisionService are transient, so each resolution gets a new instance.
 */
using Microsoft.Extensions.DependencyInjection;

using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Jallalio.CarWars.Services;
public static class Extensions
{
    [RequiresUnreferencedCode("Calls things.")]
    public static IServiceCollection RegisterServices(this IServiceCollection @this)
    {
        return @this
            .AddSingleton<DiceRoller>()
            .AddSingleton<CardBrowser>()
            .AddSingleton<CarBuilder>()
            .AddSingleton<AutoBuild>()
            .AddSingleton<GameService>()
            .AddSingleton<Renderer>()
            .AddSingleton<MarkdownLogger>()
            .AddTransient<BotService>()
            .AddTransient<CollisionService>();
    }
}
