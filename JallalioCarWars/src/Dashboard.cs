/*
 * Models one car's dashboard: armor on four sides, tires, power plant, signed speed, per-side fire
 * and paint flags, and control and ace token counts. The ApplyDamage methods each take a damage
 * amount, absorb what they can, and return the rest, so a caller can pass the leftover from one to
 * the next. Armor and State let code index the per-side properties by Sides; the constructor
 * builds them as closures over the instance's own properties. Load and ToTcwd read and write a
 * compact eight-character code. ToBoardText and ToStatusText render boxed text, and
 * ToDisplayString places the two side by side.
 */
namespace Jallalio.CarWars;

/// <summary>
/// Holds no storage: reads and writes go through the Get and Set delegates, so copies of the struct
/// all reach the same backing properties.
/// </summary>
public struct IndexFunc<TKey, TValue>
{
    public Func<TKey, TValue> Get { get; init; }
    public Action<TKey, TValue> Set { get; init; }

    public TValue this[TKey key]
    {
        // On a default instance Get is null, so indexing throws NullReferenceException.
        get => Get(key);
        set => Set(key, value);
    }

    public IEnumerable<TKey> Keys { get; init; }

    /// <summary>
    /// Lazy: each value is read when the sequence is enumerated, not when Where is called, so the
    /// result reflects the state at that time.
    /// </summary>
    public IEnumerable<TKey> Where(Predicate<TValue> predicate)
    {
        foreach (var key in Keys)
        {
            if (predicate(Get(key)))
                yield return key;
        }
    }
}

public class Dashboard
{
    public ArmorLevel FrontArmor { get; set; } = ArmorLevel.Four;
    public ArmorLevel BackArmor { get; set; } = ArmorLevel.Four;
    public ArmorLevel LeftArmor { get; set; } = ArmorLevel.Four;
    public ArmorLevel RightArmor { get; set; } = ArmorLevel.Four;
    public TiresLevel Tires { get; set; } = TiresLevel.Ten;
    public PowerPlantLevel PowerPlant { get; set; } = PowerPlantLevel.Ten;
    public SpeedLevel Speed { get; set; } = SpeedLevel.Two;
    public SideStates FrontState { get; set; }
    public SideStates BackState { get; set; }
    public SideStates LeftState { get; set; }
    public SideStates RightState { get; set; }
    public IndexFunc<Sides, ArmorLevel> Armor { get; }
    public IndexFunc<Sides, SideStates> State { get; }


    /// <summary>
    /// Speed is stored signed, and ToTable shows negative values with an R prefix; the absolute
    /// value gives the move count in either direction, e.g. -2 gives 2.
    /// </summary>
    public int NumberOfMovementForSpeed => Math.Abs((sbyte)Speed);
    public int ControlTokenCount { get; set; }
    public int AceTokenCount { get; set; }
    /// <summary>
    /// Counts the sides whose state has the Fire flag, from 0 to 4.
    /// </summary>
    public int SidesOnFire => (FrontState.HasFlag(SideStates.Fire) ? 1 : 0)
        + (BackState.HasFlag(SideStates.Fire) ? 1 : 0)
        + (LeftState.HasFlag(SideStates.Fire) ? 1 : 0)
        + (RightState.HasFlag(SideStates.Fire) ? 1 : 0);

    /// <summary>
    /// The count never drops below zero; false tells callers such as ApplyDamageAsBlast that no
    /// token was taken.
    /// </summary>
    public bool RemoveControlToken()
    {
        if (ControlTokenCount > 0)
        {
            ControlTokenCount--;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Armor soaks damage point for point and the overflow is returned. Armor 4 and amount 3 leave
    /// armor 1 and return 0; armor 4 and amount 6 give subamount -2, so armor becomes 0 and 2 is
    /// returned. A side already at 0 returns the whole amount.
    /// </summary>
    public int ApplyDamageToArmor(Sides side, int amount)
    {
        int before = (byte)Armor[side];
        if (before > 0)
        {
            var subamount = before - amount;
            before = Math.Max(0, subamount);
            Armor.Set(side, (ArmorLevel)(byte)before);
            amount = Math.Max(0, -subamount);
        }
        return amount;
    }

    /// <summary>
    /// Setting a side on fire costs one point of damage only the first time; if the side already
    /// burns, the amount passes through unchanged.
    /// </summary>
    public int ApplyDamageAsFire(Sides side, int amount)
    {
        var before = State[side];
        if (!before.HasFlag(SideStates.Fire))
        {
            State.Set(side, before | SideStates.Fire);
            amount--;
        }
        return amount;
    }

    /// <summary>
    /// Same rule as fire, using the Painted flag; the other flags on the side are kept by the OR.
    /// </summary>
    public int ApplyDamageAsPaint(Sides side, int amount)
    {
        var before = State[side];
        if (!before.HasFlag(SideStates.Painted))
        {
            State.Set(side, before | SideStates.Painted);
            amount--;
        }
        return amount;
    }

    /// <summary>
    /// One point of blast damage is absorbed only if a control token can be removed; otherwise the
    /// full amount is returned.
    /// </summary>
    public int ApplyDamageAsBlast(int amount)
    {
        if (RemoveControlToken())
            amount--;
        return amount;
    }

    /// <summary>
    /// Same soak-and-overflow rule as ApplyDamageToArmor, applied to the power plant.
    /// </summary>
    public int ApplyDamageToPowerPlant(int amount)
    {
        int before = (byte)PowerPlant;
        if (before > 0)
        {
            var subamount = before - amount;
            before = Math.Max(0, subamount);
            PowerPlant = (PowerPlantLevel)(byte)before;
            amount = Math.Max(0, -subamount);
        }
        return amount;
    }

    /// <summary>
    /// Same soak-and-overflow rule, applied to the tires.
    /// </summary>
    public int ApplyDamageToTires(int amount)
    {
        int before = (byte)Tires;
        if (before > 0)
        {
            var subamount = before - amount;
            before = Math.Max(0, subamount);
            Tires = (TiresLevel)(byte)before;
            amount = Math.Max(0, -subamount);
        }
        return amount;
    }

    public Dashboard()
    {
        // Armor and State share this one key array, so their Where methods iterate the same four
        // sides in the same order.
        Sides[] keys = new[] { Sides.Front, Sides.Back, Sides.Left, Sides.Right };
        // The lambdas capture this, so Armor[side] always reads the current FrontArmor, BackArmor
        // and so on. Any key other than the four sides throws NotImplementedException.
        Armor = new()
        {
            Keys = keys,
            Get = key => key switch
            {
                Sides.Front => FrontArmor,
                Sides.Back => BackArmor,
                Sides.Left => LeftArmor,
                Sides.Right => RightArmor,
                _ => throw new NotImplementedException(),
            },
            Set = (key, value) =>
            {
                switch (key)
                {
                    case Sides.Front: FrontArmor = value; break;
                    case Sides.Back: BackArmor = value; break;
                    case Sides.Left: LeftArmor = value; break;
                    case Sides.Right: RightArmor = value; break;
                    default: throw new NotImplementedException();
                }
            },
        };
        State = new()
        {
            Keys = keys,
            Get = key => key switch
            {
                Sides.Front => FrontState,
                Sides.Back => BackState,
                Sides.Left => LeftState,
                Sides.Right => RightState,
                _ => throw new NotImplementedException(),
            },
            Set = (key, value) =>
            {
                switch (key)
                {
                    case Sides.Front: FrontState = value; break;
                    case Sides.Back: BackState = value; break;
                    case Sides.Left: LeftState = value; break;
                    case Sides.Right: RightState = value; break;
                    default: throw new NotImplementedException();
                }
            },
        };
    }

    /// <summary>
    /// Tires 7 or more give Five, 5–6 give Four, 3–4 give Three, 1–2 give Two, and 0 gives One; the
    /// default of Ten tires gives Five.
    /// </summary>
    public SpeedLevel MaxSpeed
    {
        get
        {
            if ((byte)Tires > 6)
                return SpeedLevel.Five;
            if ((byte)Tires > 4)
                return SpeedLevel.Four;
            if ((byte)Tires > 2)
                return SpeedLevel.Three;
            if ((byte)Tires > 0)
                return SpeedLevel.Two;
            return SpeedLevel.One;
        }
    }

    /// <summary>
    /// A signed speed above 3 regains nothing and exactly 3 regains one; everything lower,
    /// including zero and reverse, regains two.
    /// </summary>
    private int ControlRegainCountFromSpeed()
    {
        if ((sbyte)Speed > 3)
            return 0;
        if ((sbyte)Speed > 2)
            return 1;
        return 2;
    }
    /// <summary>
    /// Uses the same tire bands as MaxSpeed: 7 or more give 4, down to 0 tires giving 0.
    /// </summary>
    private int ControlRegainCountFromTires()
    {
        if ((byte)Tires > 6)
            return 4;
        if ((byte)Tires > 4)
            return 3;
        if ((byte)Tires > 2)
            return 2;
        if ((byte)Tires > 0)
            return 1;
        return 0;
    }

    /// <summary>
    /// For example, 10 tires (4) plus a speed value of 3 (1) gives 5 control tokens to regain.
    /// </summary>
    public int ControlRegainCount => ControlRegainCountFromTires()
        + ControlRegainCountFromSpeed();

    /// <summary>
    /// Maps each enum member's KeyAttribute value to the member, ignoring case. dict.Add throws if
    /// two members share a key that differs only in case. The DynamicallyAccessedMembers annotation
    /// keeps the reflected members available when the app is trimmed.
    /// </summary>
    private static IReadOnlyDictionary<string, TEnum> CreateKeyDictionary<
        [System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(
        System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicMethods)] TEnum>()
        where TEnum : struct
    {
        Dictionary<string, TEnum> dict = new(StringComparer.OrdinalIgnoreCase);
        var type = typeof(TEnum);
        foreach (var name in Enum.GetNames(type))
        {
            var key = AttributeUtility.GetAttribute<KeyAttribute>(type.GetMember(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).First()).Value;
            var value = Enum.Parse<TEnum>(name);
            dict.Add(key, value);
        }

        return dict;
    }

    /// <summary>
    /// These static tables are built once, on first use of Dashboard; an exception in any of them
    /// surfaces as a TypeInitializationException.
    /// </summary>
    private static IReadOnlyDictionary<string, PowerPlantLevel> PowerKeys { get; } = CreateKeyDictionary<PowerPlantLevel>();
    private static IReadOnlyDictionary<string, ArmorLevel> ArmorKeys { get; } = CreateKeyDictionary<ArmorLevel>();
    private static IReadOnlyDictionary<string, TiresLevel> TireKeys { get; } = CreateKeyDictionary<TiresLevel>();
    private static IReadOnlyDictionary<string, SpeedLevel> SpeedKeys { get; } = CreateKeyDictionary<SpeedLevel>();
    private static IReadOnlyDictionary<string, Sides> SideKeys { get; } = CreateKeyDictionary<Sides>();

    /// <summary>
    /// Fields are read in order: power, front, back, left and right armor, tires, speed, then one
    /// hex digit of burning-side flags. Token counts are not part of the code and stay as they
    /// were. Each side becomes either Fire or Normal, so any Painted flag is cleared.
    /// </summary>
    public void Load(string value)
    {
        // PFBLRTS&
        const System.Text.RegularExpressions.RegexOptions options = System.Text.RegularExpressions.RegexOptions.IgnoreCase
            | System.Text.RegularExpressions.RegexOptions.CultureInvariant;
        // The regex checks only length and characters. A character it allows but that has no
        // KeyAttribute match in the dictionaries throws KeyNotFoundException below.
        var match = System.Text.RegularExpressions.Regex.Match(value, "^(?<P>[0-9A])(?<F>[0-9A-C])(?<B>[0-9A-C])(?<L>[0-9A-C])(?<R>[0-9A-C])(?<T>[0-9A])(?<S>[R0-5])(?<H>[0-9A-F])$", options);
        if (!match.Success)
            throw new ArgumentException("Value '" + value + "' does not match expected format (PFBLRTS&).");

        PowerPlant = PowerKeys[match.Groups["P"].Value];
        FrontArmor = ArmorKeys[match.Groups["F"].Value];
        BackArmor = ArmorKeys[match.Groups["B"].Value];
        LeftArmor = ArmorKeys[match.Groups["L"].Value];
        RightArmor = ArmorKeys[match.Groups["R"].Value];
        Tires = TireKeys[match.Groups["T"].Value];
        Speed = SpeedKeys[match.Groups["S"].Value];
        // The hex digit is read as a Sides bit mask, and each side tests its own flag.
        var sides = (Sides)byte.Parse(match.Groups["H"].Value,
            System.Globalization.NumberStyles.AllowHexSpecifier);
        FrontState = sides.HasFlag(Sides.Front) ? SideStates.Fire : SideStates.Normal;
        BackState = sides.HasFlag(Sides.Back) ? SideStates.Fire : SideStates.Normal;
        LeftState = sides.HasFlag(Sides.Left) ? SideStates.Fire : SideStates.Normal;
        RightState = sides.HasFlag(Sides.Right) ? SideStates.Fire : SideStates.Normal;
    }

    /// <summary>
    /// Writes the fields in the same order that Load reads them. Only the Fire flag is encoded per
    /// side, so Painted state and token counts are not saved.
    /// </summary>
    public string ToTcwd()
    {
        // PFBLRTS&
        Sides sides = (FrontState.HasFlag(SideStates.Fire) ? Sides.Front : Sides.None)
            | (BackState.HasFlag(SideStates.Fire) ? Sides.Back : Sides.None)
            | (LeftState.HasFlag(SideStates.Fire) ? Sides.Left : Sides.None)
            | (RightState.HasFlag(SideStates.Fire) ? Sides.Right : Sides.None);

        return $"{PowerPlant.ToKeyValue()}" +
            $"{FrontArmor.ToKeyValue()}{BackArmor.ToKeyValue()}{LeftArmor.ToKeyValue()}{RightArmor.ToKeyValue()}" +
            $"{Tires.ToKeyValue()}{Speed.ToKeyValue()}{sides.ToKeyValue()}";
    }

    private string? ToMeter(int count, int max)
    {
        // The digits of the count replace the same number of blocks: a count of 12 gives
        // floor(log10 12) = 1, so 11 blocks are followed by the wrapped "12", while a count of 4
        // gives 4 blocks. The result is padded to max + 3 characters with light shading.
        var meter = new string('▓', Math.Max(0, count - (int)MathF.Log10(count)))
            + count.ToString().Wrap('▌', '▐');
        return meter.PadRight(max + 1 + 2, '░');
    }
    private string? ToString(Sides side) => $"{(byte)Armor[side]}";
    /// <summary>
    /// Armor meters use a width of 12; tires and power use 10.
    /// </summary>
    private string? ToDisplay(Sides side) => ToMeter((byte)Armor[side], 12) ?? "";

    /// <summary>
    /// The speed format "#;R#" shows -2 as "R2" and shows zero as an empty string, because the
    /// first section of the format is used for zero.
    /// </summary>
    private IEnumerable<KeyValuePair<string, string>> ToTable()
    {
        return new[]
        {
            KeyValuePair.Create("SPEED", $"{(sbyte)Speed:#;R#}/{MaxSpeed:D}"),
            KeyValuePair.Create("TIRES", $"{(byte)Tires:D}"),
            KeyValuePair.Create("ARMOR", $"`F{(byte)FrontArmor:D}`, `B{(byte)BackArmor:D}`, `L{(byte)LeftArmor:D}`, `R{(byte)RightArmor:D}`"),
            KeyValuePair.Create("POWER", $"{(byte)PowerPlant:D}"),
            KeyValuePair.Create("![#]", $"{ControlTokenCount}"),
            KeyValuePair.Create("![A]", $"{AceTokenCount}"),
        };
    }

    public override string ToString()
    {
        // Pairs each label with its value as "LABEL: value" and joins the pairs with "; ".
        return ToTable().X(o => o.Select(l => l.Key).Zip(o.Select(l => l.Value), (a, b) => a + ": " + b).Join("; "));
    }

    public string ToBoardTextContent()
    {
        // Layout from top to bottom: front armor, then left and right side by side, then tires,
        // speed and power, then back armor. A fire icon is added to a side's title only when that
        // side has the Fire flag. The speed format shows a space before positive values, R before
        // negative ones, and " 0" for zero.
        return string.Join(Environment.NewLine, new[]
        {
            string.Join(Environment.NewLine, new[]
            {
                (ToDisplay(Sides.Front) ?? "").WrapBorder(Border.MinimalDoubleBox, default, "front" + FrontState.NullIfValue(o => !o.HasFlag(SideStates.Fire))?.X(_ => $"{Border.MinimalDoubleBox.HorizontalChar}{Icon.Damage.Fire}")),
                new[]
                {
                    (ToDisplay(Sides.Left) ?? "").WrapBorder(Border.MinimalDoubleBox, default, ":left" + LeftState.NullIfValue(o => !o.HasFlag(SideStates.Fire))?.X(_ => $"{Border.MinimalDoubleBox.HorizontalChar}{Icon.Damage.Fire}")),
                    " ",
                    (ToDisplay(Sides.Right) ?? "").WrapBorder(Border.MinimalDoubleBox, default, "right" + RightState.NullIfValue(o => !o.HasFlag(SideStates.Fire))?.X(_ => $"{Border.MinimalDoubleBox.HorizontalChar}{Icon.Damage.Fire}") + ":"),
                }.ToSingleCellRow().WrapBorder(Border.NoVertical),
                new[]
                {
                    (ToMeter((byte)Tires, 10) ?? "").WrapBorder(Border.MinimalBox, ContentAlign.Left, ":TIRES:"),
                    " ",
                    $"{(sbyte)Speed:' '#;'R'#;' '0} │{MaxSpeed:D}⇩".Pad(7).WrapBorder(Border.MinimalBox, ContentAlign.Left, ":SPEED:"),
                    " ",
                    (ToMeter((byte)PowerPlant, 10) ?? "").WrapBorder(Border.MinimalBox, ContentAlign.Left, ":POWER:"),
                }.ToSingleCellRow().WrapBorder(Border.NoVertical),
                (ToDisplay(Sides.Back) ?? "").WrapBorder(Border.MinimalDoubleBox, default, ":back" + BackState.NullIfValue(o => !o.HasFlag(SideStates.Fire))?.X(_ => $"{Border.MinimalDoubleBox.HorizontalChar}{Icon.Damage.Fire}") + ":"),
            })
        }).WrapBorder(Border.NoVertical);
    }

    public string ToBoardText()
    {
        return ToBoardTextContent().WrapBorder(Border.MinimalBox, ContentAlign.Center, ":Dashboard");
    }

    /// <summary>
    /// Builds up to four boxed messages; each is skipped when there is nothing to report.
    /// </summary>
    public string ToStatusText()
    {
        // Control count message
        var statusTokens = StringUtility.NullIfWhitespace(ControlTokenCount
            .NullIfDefault()
            ?.ToString("#'[#]'")
            + "  " +
            AceTokenCount
            .NullIfDefault()
            ?.ToString("#'[A]'"))
            ?.Trim()
            .Pad(20)
            .WrapBorder(Border.MinimalBox, ContentAlign.Center, ":Token Count");

        // Shown only when the signed Speed is above MaxSpeed; for example, 4 tires cap speed at
        // Three, so a speed of Four raises the warning.
        var speedMessage = MaxSpeed.NullIfValue(o => (sbyte)Speed <= (sbyte)o)
            ?.X(o => (int)(sbyte)o)
            .ToString("#' MAX SPEED⇩'")
            .Pad(20)
            .WrapBorder(Border.MinimalDoubleBox, ContentAlign.Center, ":Check Speed");

        // Hidden when there are zero tokens to regain, e.g. at 0 tires with a speed above 3.
        var controlMessage = ControlRegainCount.NullIfDefault()
            ?.ToString("'+'#'[#]'")
            .Pad(20)
            .WrapBorder(Border.MinimalDoubleBox, ContentAlign.Center, ":Take Control");

        // Lists the burning sides in F, B, L, R order, e.g. "F,L"; the box is omitted when no side
        // burns.
        var firesMessage = string.Join(",", new[]
        {
            FrontState.NullIfValue(o => !o.HasFlag(SideStates.Fire))?.X(_ => "F"),
            BackState.NullIfValue(o => !o.HasFlag(SideStates.Fire))?.X(_ => "B"),
            LeftState.NullIfValue(o => !o.HasFlag(SideStates.Fire))?.X(_ => "L"),
            RightState.NullIfValue(o => !o.HasFlag(SideStates.Fire))?.X(_ => "R"),
        }.WhereNotNull()).NullIfWhitespace()
            ?.Prepend("[&] sides: ")
            .Pad(20)
            .WrapBorder(Border.MinimalDoubleBox, ContentAlign.Center, ":Manage Fires");

        // The empty first row is always kept as a top margin; missing messages are filtered out,
        // so the remaining rows close up.
        return new[]
        {
            new []{""}, // top margin
            statusTokens?.ToRow(),
            speedMessage?.ToRow(),
            controlMessage?.ToRow(),
            firesMessage?.ToRow()
        }.WhereNotNull().Select(o => o ?? Array.Empty<string>()).ToTable().ToCell();
    }

    public string ToDisplayString()
    {
        var boardText = ToBoardText();
        var statusText = ToStatusText();

        // One row of cells: the board, a one-space gap, then the status column.
        return new[]
        {
            new[]
            {
                boardText,
                " ",
                statusText,
            }
        }.ToCell();
    }
}
