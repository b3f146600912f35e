namespace Jallalio.CarWars.Services;

public partial class GameService : Service, IDisposable
{
}
