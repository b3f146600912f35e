/*
 * Defines internal damage cards. Each card has a name, a small or large game size and an ordered
 * list of levels, and each level is a damage target with an optional limit. ToTextCard renders a
 * card as fixed-width text: ToTextRow formats each level and calls LimitString for the right-hand
 * column. All three share the 28-column width and the rule that only the first level stays
 * unobscured. The static Cards table holds twelve cards.
 */
using Jallalio.CarWars.Cards;

namespace Jallalio.CarWars.Rules;

/// <summary>
/// One row of a damage card; Limit is null when the level has no cap, and LimitString prints that
/// as "No Limit".
/// </summary>
public struct InternalDamageLevel
{
    public InternalDamageTarget Target { get; init; }
    public int? Limit { get; init; }

    /// <summary>
    /// Lets the Cards table list a bare target such as Structure as a level whose Limit is null.
    /// </summary>
    public static implicit operator InternalDamageLevel(InternalDamageTarget @this)
    {
        return new InternalDamageLevel { Target = @this };
    }
}

public class InternalDamageCard
{
    public string Name { get; init; } = string.Empty;
    public GameSizeType GameSize { get; init; }
    /// <summary>
    /// Defaults to an empty array, so a card built without levels still renders as six blank rows
    /// and its name line.
    /// </summary>
    public IReadOnlyList<InternalDamageLevel> Levels { get; init; } = Array.Empty<InternalDamageLevel>();

    public override string ToString()
    {
        // Shows the name followed by the display text of GameSize in parentheses.
        return $"{Name} ({GameSize.ToDisplayValue()})";
    }

    /// <summary>
    /// Fire is tested before the limit check, so a fire level reads as fires to start: Limit = 1
    /// gives "Start 1 Fire". Any other target with Limit = 2 gives "Limit 2", and one without a
    /// Limit gives "No Limit".
    /// </summary>
    public static string LimitString(InternalDamageLevel level)
    {
        if (level.Target == InternalDamageTarget.Fire)
        {
            return $"Start {level.Limit} Fire";
        }
        else if (level.Limit.HasValue)
        {
            return $"Limit {level.Limit.Value}";
        }
        else
        {
            return "No Limit";
        }
    }

    internal static string ToTextRow(IndexedValue<InternalDamageLevel> level, int width)
    {
        // Rows are numbered from one, so index 0 prints as "1 > ". For every level after the
        // first, the target text first goes through IfRedacted with Card.Motto obscuring; a null
        // display text leaves the target column empty.
        var left = $"{level.Index + 1} > {level.Value.Target.ToDisplayValue()?.X(o => level.Index != 0 ? o.IfRedacted(oo => oo.Obscure(Card.Motto)) : o).ToUpperTitle()}";
        var right = ObscureUnlessFirst(LimitString(level.Value));
        // The gap makes left plus right fill the width. A 13-character left and "No Limit" (8
        // characters) at width 28 get 7 spaces, giving exactly 28. Once both sides together exceed
        // 26 characters, the gap stays at 2 and the row runs past the width.
        return left + new string(' ', Math.Max(2, width - (left.Length + right.Length))) + right;

        string ObscureUnlessFirst(string o)
        {
            // The limit text follows the same rule: level one stays readable, and later levels are
            // obscured and ransom-note cased under IfRedacted.
            return level.Index != 0
                ? o.IfRedacted(o => o.Obscure(Card.Motto).ToRansomNoteCase())
                : o;
        }
    }

    public string ToTextCard()
    {
        // Under IfRedacted the first level stays first and the rest go through Shuffle, which
        // matches ToTextRow leaving only index 0 readable. Blank 28-space rows pad the list to six
        // rows: three levels give 7 - (3 + 1) = 3 blanks. Enumerable.Repeat throws on a negative
        // count, so a card may hold at most six levels; each card in Cards has three to five.
        var levels = Levels.IfRedacted(o => o.Take(1).Concat(o.Skip(1).Shuffle()).ToList()).Indexed().Select(o => ToTextRow(o, 28)).Concat(Enumerable.Repeat(new string(' ', 28), 7 - ((Levels?.Count ?? 0) + 1)));

        // The name is wrapped in backslashes and right-aligned to 28 columns, so "A1" becomes
        // "\A1\" after 24 spaces, and each card in Cards renders as seven lines.
        return string.Join(Environment.NewLine, levels.Append(("\\" + Name + "\\").PadLeft(28)));
    }

    /// <summary>
    /// A1 to A6 are Small and B1 to B6 are Large; each card starts with Structure and ends with a
    /// bare PowerPlant level.
    /// </summary>
    public static IReadOnlyList<InternalDamageCard> Cards { get; } = new InternalDamageCard[]
    {
        new InternalDamageCard
        {
            Name = "A1",
            GameSize = GameSizeType.Small,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.Fire, Limit = 1 },
                InternalDamageTarget.PowerPlant,
            }
        },
        new InternalDamageCard
        {
            Name = "A2",
            GameSize = GameSizeType.Small,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.Weapon, Limit = 1 },
                new InternalDamageLevel { Target = InternalDamageTarget.Crew, Limit = 1 },
                InternalDamageTarget.PowerPlant,
            }
        },
        new InternalDamageCard
        {
            Name = "A3",
            GameSize = GameSizeType.Small,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.Tires, Limit = 2 },
                new InternalDamageLevel { Target = InternalDamageTarget.Accessory, Limit = 1},
                new InternalDamageLevel { Target = InternalDamageTarget.Gunner, Limit = 1},
                InternalDamageTarget.PowerPlant,
            }
        },
        new InternalDamageCard
        {
            Name = "A4",
            GameSize = GameSizeType.Small,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.Accessory, Limit = 1},
                new InternalDamageLevel { Target = InternalDamageTarget.Crew, Limit = 1},
                InternalDamageTarget.PowerPlant,
            }
        },
        new InternalDamageCard
        {
            Name = "A5",
            GameSize = GameSizeType.Small,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.OppositeArmor, Limit = 3 },
                new InternalDamageLevel { Target = InternalDamageTarget.Weapon, Limit = 1},
                new InternalDamageLevel { Target = InternalDamageTarget.Driver, Limit = 1},
                InternalDamageTarget.PowerPlant,
            }
        },
        new InternalDamageCard
        {
            Name = "A6",
            GameSize = GameSizeType.Small,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.Accessory, Limit = 1 },
                new InternalDamageLevel { Target = InternalDamageTarget.Weapon, Limit = 1},
                InternalDamageTarget.PowerPlant,
            }
        },
        new InternalDamageCard
        {
            Name = "B1",
            GameSize = GameSizeType.Large,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.Accessory, Limit = 1 },
                new InternalDamageLevel { Target = InternalDamageTarget.Accessory, Limit = 1},
                new InternalDamageLevel { Target = InternalDamageTarget.Tires, Limit = 2},
                InternalDamageTarget.PowerPlant,
            }
        },
        new InternalDamageCard
        {
            Name = "B2",
            GameSize = GameSizeType.Large,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.Fire, Limit = 1},
                new InternalDamageLevel { Target = InternalDamageTarget.Tires, Limit = 1},
                new InternalDamageLevel { Target = InternalDamageTarget.Weapon, Limit = 2},
                InternalDamageTarget.PowerPlant,
            }
        },
        new InternalDamageCard
        {
            Name = "B3",
            GameSize = GameSizeType.Large,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.Weapon, Limit = 1},
                new InternalDamageLevel { Target = InternalDamageTarget.Weapon, Limit = 1},
                new InternalDamageLevel { Target = InternalDamageTarget.Accessory, Limit = 1},
                InternalDamageTarget.PowerPlant,
            }
        },
        new InternalDamageCard
        {
            Name = "B4",
            GameSize = GameSizeType.Large,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.OppositeArmor, Limit = 5 },
                new InternalDamageLevel{ Target = InternalDamageTarget.Fire, Limit = 1},
                new InternalDamageLevel { Target = InternalDamageTarget.Crew, Limit = 1},
                InternalDamageTarget.PowerPlant,
            }
        },
        new InternalDamageCard
        {
            Name = "B5",
            GameSize = GameSizeType.Large,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.Accessory, Limit = 2 },
                new InternalDamageLevel { Target = InternalDamageTarget.Weapon, Limit = 1},
                new InternalDamageLevel { Target = InternalDamageTarget.Driver, Limit = 1},
                InternalDamageTarget.PowerPlant,
            }
        },
        new InternalDamageCard
        {
            Name = "B6",
            GameSize = GameSizeType.Large,
            Levels = new InternalDamageLevel[]
            {
                InternalDamageTarget.Structure,
                new InternalDamageLevel { Target = InternalDamageTarget.Weapon, Limit = 2 },
                new InternalDamageLevel { Target = InternalDamageTarget.Accessory, Limit = 1},
                new InternalDamageLevel { Target = InternalDamageTarget.Gunner, Limit = 1},
                InternalDamageTarget.PowerPlant,
            }
        },
    };
}
