/*
 * Turns game state into markdown-style log output (ranked player records, target tables, a live
 * dashboard and a per-car card build table) and works out the dice a car rolls for a maneuver. The
 * logging methods read Game.Records, Game.RoundOrder, Game.Rounds and Game.Table and write through
 * Log.Line, Log.Indent and Log.Table. GetDiceForManeuver also changes card state by setting Used
 * on each card that adds dice.
 */
using System.Diagnostics.CodeAnalysis;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Services;

public partial class GameService : Service, IDisposable
{
    /// <summary>
    /// Maps each player's Records to one number with datum and keeps only values strictly above
    /// min, so with the default min of 0 a zero is left out. Sorts highest first, breaking ties by
    /// player name, and writes the heading only when at least one value remains.
    /// </summary>
    private void LogRecords(string line, Func<Records, float> datum, float min = 0f)
    {
        var pairs = Game.Records.Select(o => new { o.Key, Value = datum(o.Value) })
            .Where(o => o.Value > min)
            .OrderByDescending(o => o.Value).ThenBy(o => o.Key.Player.Name);
        
        if (pairs.Any())
        {
            Log.Line(line);
            using (Log.Indent)
            {
                foreach (var pair in pairs)
                    Log.Line($"- **{pair.Value:0.###}**: {pair.Key.Markdown}");
            }
        }
    }
    /// <summary>
    /// Flattens every player's per-side records into one list, so a player can appear once for each
    /// side that has a positive value.
    /// </summary>
    private void LogRecordsBySide(string line, Func<SideRecords, float> datum)
    {
        var pairs = Game.Records.SelectMany(o =>
                o.Value.Side.Select(oo => new { o.Key, Side = oo.Key, Value = datum(oo.Value) }))
            .Where(o => o.Value > 0)
            .OrderByDescending(o => o.Value)
            .ThenBy(o => o.Value)
            .ThenBy(o => o.Key.Player.Name)
            .ToArray();
        
        if (pairs.Any())
        {
            Log.Line(line);
            using (Log.Indent)
            {
                // The default Sides value is labelled "turret"; any other side is written as its
                // lowercased name value.
                foreach (var pair in pairs)
                    Log.Line($"- **{pair.Value:0.###}**: {pair.Key.Markdown} ({(pair.Side.NullIfDefault()?.ToNameValue().ToLowerInvariant() ?? "turret")})");
            }
        }
    }
    /// <summary>
    /// Writes one row per target with the distance to three decimals. targetSides must hold every
    /// target's actor, or the indexer throws; " + " becomes " or " so combined sides read as
    /// alternatives.
    /// </summary>
    private void LogTargets(Target[] targets, Dictionary<Actor<Car>, Sides> targetSides)
    {
        var headers = new[] { "Distance", "From", "To", "Target" };

        var rows = targets.Select(o => new[]
        {
            $"{o.DistanceToBody:0.000}",
            o.FromSides.ToNameValue().Replace(" + ", " or ") ?? "",
            targetSides[o.Actor].ToNameValue().Replace(" + ", " or ") ?? "",
            "**" + o.Actor.Object.Markdown + "**",
        });
        
        Log.Table(headers, rows);
    }
    private void LogPlayerDashboardStatus()
    {
        // Writes one row per car in round order and strikes through the names of cars that are no
        // longer alive.
        var cells = Game.RoundOrder.Select(o => new
        {
            Name = o.Object.Markdown.X(oo => oo.NullIf(_ => !o.Object.IsAlive) ?? "~~" + oo + "~~"),
            o.Object.Color,
            StatusTable = o.Object.ToStatusTable()
        });

        // Takes the column headers from the first car's status table, so every table must share
        // its keys and order, and RoundOrder must not be empty.
        var headers = cells.First().StatusTable.Select(o => o.Key).Prepend("Name");
        var rows = cells.Select(o => o.StatusTable.Select(oo => oo.Value).Prepend(Log.DivTagAlt(o.Name, o.Color) ?? ""));
        
        Log.Table(headers, rows);
    }
    private void LogPlayerCarBuildStatus()
    {
        // Maps each eliminated car to the zero-based index of its round. Distinct only removes
        // repeated car-and-round pairs, so ToDictionary needs each car in at most one round.
        var eliminations = Game.Rounds
            .Indexed()
            .SelectMany(o => o.Value.Eliminations.Select(oo => new { Car = oo, Round = o.Index }))
            .Distinct()
            .ToDictionary(o => o.Car, o => o.Round);

        var headers = new[] { "Name", "Type", "Side", "![!]", "Notes" };
        var rows = new List<string[]>();

        // Cars never eliminated default to int.MaxValue and come first, then later eliminations
        // before earlier ones; ties keep table order.
        foreach (var actor in Game.Table.Cars
                     .Indexed()
                     .OrderByDescending(o => eliminations.GetValueOrDefault(o.Value.Object, int.MaxValue))
                     .ThenBy(o => o.Index).Select(o => o.Value))
        {
            // Adds the team name only when it is set and differs from the player name; otherwise a
            // single space separates the quoted name from CarInfo.
            var name = $"\"{actor.Object.Player.Name}\"" + (actor.Object.Player.Team.Name?
                .NullIf(o => o == actor.Object.Player.Name)?
                .X(o => o.Wrap(' ')) ?? " ") + actor.Object.CarInfo;
            
            name = name.HtmlEncode().Wrap("<span>", "</span>").Wrap("**")
                .X(o => o.NullIf(_ => !actor.Object.IsAlive) ?? "~~" + o + "~~");
            
            // Fills a coloured header row for the car; the last cell shows the elimination round
            // plus one, or stays empty for a car still in play.
            var line = new[]
            {
                Log.DivTagAlt(name, actor.Object.Color) ?? "",
                Log.DivTagAlt("", actor.Object.Color) ?? "",
                Log.DivTagAlt("", actor.Object.Color) ?? "",
                Log.DivTagAlt("", actor.Object.Color) ?? "",
                Log.DivTagAlt((eliminations.GetValueOrNull(actor.Object) + 1)?.ToPlaceString().Wrap("Eliminated in ", " round") ?? "", actor.Object.Color) ?? "",
            };
        
            rows.Add(line);
            // Adds one row per card. Flipped cards are struck through, the side is blank for the
            // default value, damage/durability appears only when durability is set, and "^ " marks
            // an incomplete sim rule.
            rows.AddRange(actor.Object.State.AllCards().Select(o => new[]
            {
                Log.DivTagAlt((o.Value.Card.NameTitleString + " (" + o.Value.Card.SetString + ")").EscapeMarkdown().X(oo => oo.If(_ => o.Value.Flipped, oo.Wrap("~~"))), actor.Object.Color)!,
                (o.Value.Card.TypeString ?? "").EscapeMarkdown(),
                $"{o.Key.NullIfDefault()}".EscapeMarkdown(),
                ($"{o.Value.Damage}/{o.Value.Card.Durability}".NullIf(_ => !o.Value.Card.Durability.HasValue) ?? "").EscapeMarkdown(),
                ((o.Value.Card.HasIncompleteSimRule ? "^ " : "") + (o.Value.RoundIndexFlipped + 1)?.ToPlaceString().Wrap("Flipped in ", " round")).EscapeMarkdown(),
            }));
        }
        
        Log.Table(headers, rows);
    }
    
    private RollRequest GetDiceForManeuver(Actor<Car> actor, Maneuver maneuver)
    {
        RollRequest dice;

        // The base roll is the speed's magnitude in "y" dice plus extra dice that grow with the
        // maneuver level; for example, speed -3 with D2 gives "3y+g+y". An unknown maneuver parses
        // an empty string.
        dice = RollRequest.Parse(maneuver switch
        {
            Maneuver.D0 => $"{Math.Abs((sbyte)actor.Object.Dashboard.Speed)}y",
            Maneuver.D1 => $"{Math.Abs((sbyte)actor.Object.Dashboard.Speed)}y+g",
            Maneuver.D2 => $"{Math.Abs((sbyte)actor.Object.Dashboard.Speed)}y+g+y",
            Maneuver.D3 => $"{Math.Abs((sbyte)actor.Object.Dashboard.Speed)}y+g+y+r",
            Maneuver.D4 => $"{Math.Abs((sbyte)actor.Object.Dashboard.Speed)}y+g+y+r+w",
            _ => ""
        });

        // Ordering by card id keeps the order of additions and log lines the same on every run.
        foreach (var card in actor.Object.State.Active().Select(o => new
                     { Side = o.Key, CardStatus = o.Value, Rules = o.Value.Card.GetRules(RoundSequence.MovementDrive) })
                     .Where(o => o.Rules.IsApplicableMovement(maneuver) && o.Rules.ExtraMovementDice.TotalDice > 0)
                     .OrderBy(o => o.CardStatus.Card.Id))
        {
            Log.Line(() => $"({card.Side}) Added \"{card.Rules.ExtraMovementDice}\" to Maneuver \"{maneuver.ToNameValue()} (D{(int)maneuver})\" because of \"{card.CardStatus.Card.NameTitleString}\".");

            dice += card.Rules.ExtraMovementDice;
            // This assigns rather than only sets, so a rule that is not single-use leaves the card
            // with Used false.
            card.CardStatus.Used = card.Rules.SingleUsePerRound;
        }
        
        return dice;
    }
}
