/*
 * Names the card packs as enum members, each carrying a full Name and a shorter Display text;
 * Playtest and Custom also carry an Ignore marker.
 */
namespace Jallalio.CarWars.Cards;

public enum CardSet
{
    [Name("Core Set"), Display("Core")]
    Core = 2401,
    [Name("Uncle Al's Upgrade Pack"), Display("Uncle Al")]
    UncleAl = 2411,
    [Name("Armory Pack"), Display("Armory")]
    Armory = 2412,
    [Name("Linked Weapons Pack"), Display("Linked")]
    Linked = 2413,
    [Name("Crew Pack"), Display("Crew")]
    Crew = 2414,
    [Name("Road Tiles"), Display("Road")]
    Road = 2415,
    [Name("Playmat 1"), Display("Playmat")]
    Playmat = 2417,
    [Name("Miniatures Set 1"), Display("Set 1")]
    Set1 = 2420,
    [Name("Miniatures Set 2"), Display("Set 2")]
    Set2 = 2421,
    [Name("Miniatures Set 3"), Display("Set 3")]
    Set3 = 2422,
    [Name("Miniatures Set 4"), Display("Set 4")]
    Set4 = 2423,
    [Name("Dropped Weapons Pack"), Display("Drop")]
    Drop = 2428,
    [Ignore, Name("Uncle Al's 2072 Playtest"), Display("Playtest")]
    Playtest = 8888,
    [Ignore, Name("Unofficial Discord Custom Pack"), Display("Custom")]
    Custom = 9999,
}
