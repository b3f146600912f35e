/*
 * Rolls dice for a request and scores each roll as a summed IconCount, and computes the exact
 * chance of every IconCount by scoring each outcome in a dice set's sample space. Rolling and the
 * probability count both score through GetIconCount, so they score a set the same way.
 */
using System.Collections.Concurrent;

namespace Jallalio.CarWars.Services;

public class DiceRoller : Service
{
    /// <summary>
    /// Static, so every instance shares it; keyed by the request's string form and the starting
    /// dice set.
    /// </summary>
    private static ConcurrentDictionary<(string Request, DiceSet Set), IReadOnlyDictionary<IconCount, double>> Cache { get; } = new();

    private static readonly Func<IconCount, long, long> PlusOne = (IconCount _, long o) => o + 1;

    private IEnumerable<IconCount> Counts(DiceSet set, RollRequest request)
    {
        // Dice are matched to colors in queue order; a color with no Count takes one die, and
        // Dequeue throws if the set has too few dice.
        Queue<Die> q = set.ToQueue();
        foreach (Counter<DiceColor> color in request.Dice)
        {
            foreach (int _ in Enumerable.Range(0, color.Count ?? 1))
            {
                Die die = q.Dequeue();
                yield return DiceType.Value(color.Type, die.Value);
            }
        }
        if (q.Any()) { throw new InvalidOperationException("Didn't use all the dice in the set."); }
    }

    public RollResult Roll(RollRequest request) => Reroll(request, DiceSet.Empty(request.TotalDice));

    public RollResult Reroll(RollRequest request, DiceSet dice)
    {
        dice = dice.Roll();
        return new RollResult
        {
            DiceSet = dice,
            IconCount = GetIconCount(request, dice)
        };
    }

    /// <summary>
    /// Plus is added as extra hits, cast to sbyte.
    /// </summary>
    public IconCount GetIconCount(RollRequest request, DiceSet dice) => IconCount.Sum(Counts(dice, request).Append(new IconCount() { Hit = (sbyte)(request.Plus ?? 0) }));

    public IReadOnlyDictionary<IconCount, double> CalculateProbabilities(RollRequest request, DiceSet dice, CancellationToken cancellationToken = default)
    {
        return Cache.GetOrAdd((request.ToString(), dice), o =>
        {
            ConcurrentDictionary<IconCount, long> outcomes = new();
            ISequence<long> total = Sequence.CreateInt64(0);
            Parallel.ForEach(dice.SampleSpace(), (outcome, state, index) =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                total.Next();
                IconCount score = GetIconCount(request, outcome);
                outcomes.AddOrUpdate(score, 1, PlusOne);
            });
            // Each probability is a score's count over all outcomes: a score reached by 2 of 36
            // outcomes gets about 0.056.
            return outcomes.ToDictionary(o => o.Key, c => (double)c.Value / total.Value);
        });
    }

    public IEnumerable<KeyValuePair<IconCount, double>> Outcomes(RollRequest request)
    {
        DiceSet start = DiceSet.Empty(request.TotalDice);
        // Most likely first; ties go to more hits, then more wrenches, then more skid shields.
        return CalculateProbabilities(request, start).OrderByDescending(o => o.Value).ThenByDescending(o => o.Key.Hit).ThenByDescending(o => o.Key.Wrench).ThenByDescending(o => o.Key.SkidShield).ToArray();
    }
}
