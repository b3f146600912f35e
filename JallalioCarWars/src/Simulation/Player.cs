/*
 * Base for participants that answer sequence requests, with team, name, number and type.
 */
namespace Jallalio.CarWars.Simulation;

public abstract class Player
{
    public Team Team { get; init; } = null!;
    public string Name { get; init; } = null!;
    public int Number { get; init; }
    public abstract string Type { get; }
    /// <summary>
    /// The code is the first three characters of Type: "Human" gives "Hum".
    /// </summary>
    public virtual string TypeCode => Type[..3].PadRight(3, ' ');
    public abstract SequenceResponse Process(SequenceRequest request);
    public abstract bool OutOfControlBonusToken { get; }
}
