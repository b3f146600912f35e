/*
 * Holds a running game's table, its rounds and per-car records, and works out the turn order for
 * the current round. GameStatistics bundles the summary figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio.CarWars.Simulation;

public class Game
{
    public Table Table { get; init; }
    public Round CurrentRound { get; set; } = new();
    public List<Round> Rounds { get; } = new();
    public Dictionary<Car, Records> Records { get; } = new();
    /// <summary>
    /// Concatenating the list with itself, skipping and taking Count rotates the order. With cars
    /// A, B, C and a start index of 4, 4 % 3 = 1 gives B, C, A. An empty car list throws on the
    /// modulo.
    /// </summary>
    public IEnumerable<Actor<Car>> RoundOrder => Table.Cars.Concat(Table.Cars).Skip(CurrentRound.StartingPlayerIndex % Table.Cars.Count).Take(Table.Cars.Count);

    public Game(Table table)
    {
        Table = table;
	}
}
public class GameStatistics
{
	public IEnumerable<Car> Cars { get; init; }
	public int Rounds { get; init; }
	public TimeSpan Duration { get; init; }
	public IReadOnlyDictionary<Car, Records> Records { get; init; }
}
