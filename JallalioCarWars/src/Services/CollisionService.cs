/*
 * Keeps the game service and a markdown logger; Dispose only suppresses finalization.
 */
using Box2DSharp.Collision.Collider;

namespace Jallalio.CarWars.Services;

public class CollisionService : Service, IDisposable
{
    public CollisionService(GameService gameService, MarkdownLogger log)
    {
        GameService = gameService;
        Log = log;
    }

    private GameService GameService { get; }
    private IMarkdownLogger Log { get; set; }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}
