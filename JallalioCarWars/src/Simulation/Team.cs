
namespace Jallalio.CarWars.Simulation;

/// <summary>
/// Represents a group of players.
/// </summary>
public class Team
{
    /// <summary>
    /// Defaults to an empty string rather than null.
    /// </summary>
    public string Name { get; init; } = string.Empty;
}
