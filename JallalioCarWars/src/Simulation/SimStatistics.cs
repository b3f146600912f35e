namespace Jallalio.CarWars.Simulation;

public class SimStatistics
{
    /// <summary>
    /// The amount of rounds the simulation ran.
    /// </summary>
    public TallyF Rounds { get; private set; } = TallyF.Seed;

    /// <summary>
    /// The duration the simulation took to run all rounds.
    /// </summary>
    public TallyF Duration { get; private set; } = TallyF.Seed;

    /// <summary>
    /// Holds every cars and their respective player number, sorted in ascending order.
    /// </summary>
    public IEnumerable<Car> Cars { get; private set; } = default!;

    /// <summary>
    /// A key represents a game statistic to measure, mapped to a dictionary of results where keys represent players.
    /// </summary>
    public Dictionary<SimStat, Dictionary<int, TallyF>> Records { get; init; } = new();

    /// <summary>
    /// Takes the result of a simulation and adds it to the similation statistics.
    /// </summary>
    public void Add(GameStatistics stats)
    {
        // Only the first added result sets the car list, so later results are assumed to hold the
        // same players.
        Cars ??= stats.Cars.OrderBy(o => o.Player.Number).ToArray();

        Rounds += stats.Rounds;
        // Duration is accumulated in milliseconds, so a run of 1.5 seconds adds 1500.
        Duration += (float)stats.Duration.TotalMilliseconds;

        // Stats with no score are skipped, so a player's tally only counts runs that produced a
        // value.
        foreach (var o in Stats(stats.Records).Where(o => o.score.HasValue))
        {
            // Missing stat or player entries start from TallyF.Seed before the score is added.
            Records.GetOrAdd(o.stat)[o.player] = Records.GetOrAdd(o.stat).GetOrAdd(o.player, TallyF.Seed)
                + o.score.GetValueOrDefault();
        }
    }

    /// <summary>
    /// Produces one entry per player per stat from a single game's records.
    /// </summary>
    private static IEnumerable<(int player, SimStat stat, float? score)> Stats(
        IEnumerable<KeyValuePair<Car, Records>> records
    )
    {
        foreach (var data in records)
        {
            var player = data.Key.Player.Number;

            // A car still alive at the end counts as a win, so several cars can win the same game.
            yield return (player, SimStat.Win, data.Key.IsAlive ? 1 : 0);
            yield return (player, SimStat.Crew, data.Key.State.RemainingCrewHealth);
            // Enum levels are stored by their byte value so they can be averaged.
            yield return (player, SimStat.PowerPlantLevel, (byte)data.Key.Dashboard.PowerPlant);
            yield return (
                player,
                SimStat.CombatRating,
                data.Value.CombatRating.DefaultIf(float.IsNaN)
            );
            // With zero attacks the division gives NaN, which is replaced by the default value.
            yield return (
                player,
                SimStat.MountedWeaponAttackPercent,
                ((float)data.Value.WeaponAttacks / data.Value.Attacks).DefaultIf(float.IsNaN)
            );
            // Hit rate is hits over attacks, so 10 attacks with 3 misses gives 0.7.
            yield return (
                player,
                SimStat.AttackHitPercent,
                ((float)(data.Value.Attacks - data.Value.Misses) / data.Value.Attacks).DefaultIf(
                    float.IsNaN
                )
            );
            yield return (
                player,
                SimStat.LeftoverControl,
                data.Value.ControlTokenCount.Mean.DefaultIf(float.IsNaN)
            );
            yield return (
                player,
                SimStat.LeftoverAce,
                data.Value.AceTokenCount.Mean.DefaultIf(float.IsNaN)
            );
            yield return (player, SimStat.TireLevel, (byte)data.Key.Dashboard.Tires);
            yield return (
                player,
                SimStat.AverageSpeed,
                data.Value.AverageSpeed.DefaultIf(float.IsNaN)
            );
            yield return (player, SimStat.FireBurns, data.Value.FireBurns);
            yield return (player, SimStat.OutOfControl, data.Value.OutOfControl);
            yield return (player, SimStat.DamageCardsDrawn, data.Value.InternalDamageCardsDrawn);
        }
    }
}
