/*
 * Describes a dice roll as counts of coloured dice plus a flat bonus, builds one from text or
 * counters, formats it, and scores actual or possible results. Text goes through ParseCounterRegex
 * into counters, which the private constructor merges, and Parse caches the result per input
 * string. Bonus counters (colour None) become Plus, and all other counters are merged into Dice in
 * colour order. Sides, Score and GetStatistics depend on that order when they match die values to
 * colours by position. GetQuickStatistics adds per-die tables from GetStats, while GetStatistics
 * walks the outcomes of all the dice.
 */
using System.Collections.Concurrent;
using System.Numerics;
using System.Text.RegularExpressions;

namespace Jallalio.CarWars;

/// <summary>
/// Instances come only from the private constructor and every property is get-only, so a request
/// never changes and Parse can hand the same instance to every caller.
/// </summary>
public class RollRequest
{
	/// <summary>
	/// Never null and never holds None; there is one counter per colour, sorted by enum value.
	/// </summary>
	public Counter<DiceColor>[] Dice
	{
		get;
	}

	/// <summary>
	/// Null only for None. Any other request gets the sum of its None counts, which is 0 when there
	/// are none, because Sum over nullable ints skips nulls and returns 0 on empty input.
	/// </summary>
	public int? Plus
	{
		get;
	}

	/// <summary>
	/// Sets how many values GetStatistics draws for each outcome.
	/// </summary>
	public int TotalDice
	{
		get;
	}

	/// <summary>
	/// A null Plus compares as false, so None reports nothing to roll.
	/// </summary>
	public bool Any() => TotalDice > 0 || (Plus > 0);
	
	private RollRequest(IEnumerable<Counter<DiceColor>>? dice)
	{
		// The input is enumerated twice, here and again for Dice, so a lazy source such as
		// ParseCounterRegex runs its matching twice.
		Plus = dice?.Where(o => o.Type == DiceColor.None).Sum(o => o.Count);
		// Zero counts are dropped, while null counts pass and count as 1. For example (X,2),
		// (Y,null), (X,1) gives X:3 and Y:1.
		Dice = dice?.Where(o => o.Type != DiceColor.None && o.Count != 0).GroupBy(o => o.Type).OrderBy(o => o.Key).Select(o => new Counter<DiceColor>(o.Key, o.Sum(oo => oo.Count ?? 1))).ToArray() ?? [];
		TotalDice = Dice.Sum(o => o.Count ?? 1);
	}

	/// <summary>
	/// Both bonuses are re-added as None counters so the constructor sums them into Plus; for
	/// example, 2 and 3 give 5, and a null Plus adds nothing.
	/// </summary>
	public static RollRequest operator +(RollRequest a, RollRequest b)
	{
		var value = a.Dice.Concat(b.Dice);

		if (a.Plus != null) value = value.Append(new Counter<DiceColor>(DiceColor.None, a.Plus.Value));
		if (b.Plus != null) value = value.Append(new Counter<DiceColor>(DiceColor.None, b.Plus.Value));

		return new(value);
	}

	/// <summary>
	/// Dice holds at most one counter per colour, so the first match is the only match.
	/// </summary>
	public int this[DiceColor color] => Dice?.FirstOrDefault(o => o.Type == color).Count ?? default;

	/// <summary>
	/// Neither this method nor ToCardString shows Plus; the two differ only in the separator.
	/// </summary>
	public string ToShortString() => string.Join("+", Dice.Select(o => $"{o.Count}{o.Type.ToDisplayValue()}"));
	public string ToCardString() => string.Join(" + ", Dice.Select(o => $"{o.Count}{o.Type.ToDisplayValue()}"));
	/// <summary>
	/// Writes one image token per die, so a count of 3 gives three tokens.
	/// </summary>
	public string ToMarkdownString() => string.Join(" ", Dice.SelectMany(o => Enumerable.Repeat($"![{o.Type.ToDisplayValue()}]", o.Count ?? default)));
	/// <summary>
	/// For example, Plus 2 with three dice of colour X gives "2[*] + [3dX]", with X written as its
	/// display value.
	/// </summary>
	public override string ToString() => $"{(Plus > 0 ? $"{Plus}[*] + " : "")}" + string.Join(" + ", Dice.Select(o => $"[{o.Count}d{o.Type.ToDisplayValue()}]"));

	/// <summary>
	/// Keyed by the exact input, so strings that differ only in case or spacing are parsed and
	/// stored separately; nothing here removes entries.
	/// </summary>
	private static readonly ConcurrentDictionary<string, RollRequest> Cache = new();

	/// <summary>
	/// Built from null, so Plus is null, Dice is empty and TotalDice is 0.
	/// </summary>
	public static RollRequest None { get; } = new(null);

	/// <summary>
	/// Maps each colour's display value, None's included, back to the colour, ignoring case. Two
	/// display values that are equal up to case would make this initializer throw.
	/// </summary>
	private static IReadOnlyDictionary<string, DiceColor> DiceColorMapping { get; } = new Dictionary<string, DiceColor>(Enum.GetValues<DiceColor>().Select(o => new KeyValuePair<string,DiceColor>(o.ToDisplayValue(), o)), StringComparer.OrdinalIgnoreCase);

	private static IEnumerable<Counter<DiceColor>> ParseCounterRegex(string value)
	{
		// Each match is an optional '+' and '[' prefix, up to two digits, and then optionally a
		// 'd' in either case and one character from the display values. That character is looked
		// up in the mapping. The pattern can also match empty text; such a match has no colour and
		// an empty count.
		var regex = new Regex($@"(?:(^|\s*\+?)\s*\[?)(?<count>\d{{0,2}})(?:\s*)((?:[d]?)(?<color>[{Regex.Escape(string.Concat(DiceColorMapping.Keys))}]))?(?:($|\]?\s*))", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		foreach (var item in regex.Matches(value).Where(o => o.Success))
		{
			if (item.Groups["color"].Success)
			{
				// A colour without digits counts 1, so "X" gives (X,1) and "2dX" gives (X,2).
				var count = int.Parse(item.Groups.GetValueOrDefault("count")?.Value.NullIfWhitespace() ?? "1");
				var color = DiceColorMapping[item.Groups["color"].Value];

				yield return new Counter<DiceColor>(color, count);
			}
			else if (item.Groups["count"].Success && int.TryParse(item.Groups.GetValueOrDefault("count")?.Value.NullIfWhitespace(), out var plus))
			{
				// Digits without a colour are a flat bonus, so "2dX + 3" also yields (None,3).
				// Empty matches fail TryParse and are dropped.
				yield return new Counter<DiceColor>(DiceColor.None, plus);
			}
		}
	}

	/// <summary>
	/// Under contention GetOrAdd may run the factory more than once, but it stores and returns a
	/// single value.
	/// </summary>
	public static RollRequest Parse(string value) => Cache.GetOrAdd(value, o => new(ParseCounterRegex(o)));

	/// <summary>
	/// This path is not cached.
	/// </summary>
	public static RollRequest Create(IEnumerable<Counter<DiceColor>> dice) => new(dice);

	private static readonly char[] TokenDelimiters = ['+', ','];
	private static readonly char[] CountDelimiters = ['d', 'D'];


	/// <summary>
	/// Expands Dice to one colour per die in Dice order, so X:2 and Y:1 give X, X, Y.
	/// </summary>
	private IEnumerable<DiceColor> Colors()
	{
		return Dice.SelectMany(o => Enumerable.Repeat(o.Type, o.Count ?? 1));
	}

	/// <summary>
	/// Reads set values in queue order, one per die, so the set must follow Dice order. Being an
	/// iterator, it runs the leftover check only when a caller enumerates past the last die.
	/// </summary>
	private IEnumerable<DiceSide> Sides(DiceSet set)
	{
		var q = set.ToQueue();
		foreach (var color in Dice)
		{
			foreach (var _ in Enumerable.Range(0, color.Count ?? 1))
			{
				var d = q.Dequeue();
				yield return DiceType.GetDiceSide(color.Type, d.Value);
			}
		}

		if (q.Any()) throw new InvalidOperationException("Didn't use all the dice in the set.");
	}

	public IEnumerable<DiceColor> Explain() => Dice.SelectMany(o => Enumerable.Repeat(o.Type, o.Count ?? 1));

	public IEnumerable<DiceSide> Explain(DiceSet result)
	{
		return Sides(result);
	}

    public IEnumerable<IndexedValue<DiceResult>> ToIndexedResult(DiceSet result)
    {
        // Both sequences follow Dice order, so each side pairs with its own colour. Zip drives
        // Explain(result) to its end, so the leftover check runs once the result is fully
        // enumerated.
        return Explain(result).Zip(Explain(), (a, b) => new DiceResult { Color = b, Side = a }).Indexed();
    }

	public IconCount Score(DiceSet result)
	{
		// Zip stops at the shorter sequence, so unlike Sides, this scores a set with extra or
		// missing dice without error.
		return IconCount.Sum(result.Zip(Colors(), (d, c) => DiceType.Count(c, d.Value)));
	}

	/// <summary>
	/// Gives each icon's per-die maximum and mean, with means in sixths. A colour without an arm,
	/// such as None, throws.
	/// </summary>
	public static Icon<Statistics> GetStats(DiceColor color) => color switch
	{
		// 1 hit/skid/wrench
		DiceColor.Red => new Icon<Statistics>
		{
			Hit = new Statistics { Max = 1, Mean = 1 / 3f },
			Wrench = new Statistics { Max = 1, Mean = 1 / 6f },
			SkidShield = new Statistics { Max = 1, Mean = 1 / 2f }
		},
		// 2 hit
		DiceColor.Yellow => new Icon<Statistics> 
		{
			Hit = new Statistics { Max = 2, Mean = 5 / 6f },
			Wrench = new Statistics { Max = 0, Mean = 0 / 6f },
			SkidShield = new Statistics { Max = 1, Mean = 1 / 3f }
		},
		// 2 hit/wrench
		DiceColor.Green => new Icon<Statistics>
		{
			Hit = new Statistics { Max = 2, Mean = 5 / 6f },
			Wrench = new Statistics { Max = 1, Mean = 1 / 3f },
			SkidShield = new Statistics { Max = 1, Mean = 1 / 6f }
		},
		// 1 hit
		DiceColor.Blue => new Icon<Statistics>
		{
			Hit = new Statistics { Max = 1, Mean = 3 / 6f },
			Wrench = new Statistics { Max = 0, Mean = 0 / 6f },
			SkidShield = new Statistics { Max = 1, Mean = 3 / 6f }
		},
		// wrench
		DiceColor.Black => new Icon<Statistics>
		{
			Hit = new Statistics { Max = 1, Mean = 1 / 6f },
			Wrench = new Statistics { Max = 1, Mean = 4 / 6f },
			SkidShield = new Statistics { Max = 1, Mean = 1 / 6f }
		},
		// any
		DiceColor.White => new Icon<Statistics>
		{
			Hit = new Statistics { Max = 2, Mean = 3 / 6f },
			Wrench = new Statistics { Max = 2, Mean = 3 / 6f },
			SkidShield = new Statistics { Max = 2, Mean = 3 / 6f }
		},
		_ => throw new NotImplementedException(),
	};

	/// <summary>
	/// Uses only the per-colour tables, with no outcome enumeration, and leaves StdDev unset.
	/// </summary>
	public Icon<Statistics> GetQuickStatistics()
	{
		// For a two-icon total, each die adds the larger of the two maxima but the sum of both
		// means. For example, two Red dice give Hit max 2 and mean 2/3, and HitOrSkidShield max 2
		// and mean 2·(1/3+1/2) = 5/3. With Plus 3, Hit becomes min 3, max 5, mean about 3.67.
		var quickStatistics = Dice.SelectMany(o => Enumerable.Repeat(GetStats(o.Type), o.Count ?? 1)).Aggregate((Max: Icon<int>.Seed, Mean: Icon<float>.Seed), (a, b) => (new Icon<int>
		{
			Hit = a.Max.Hit + b.Hit.Max,
			SkidShield = a.Max.SkidShield + b.SkidShield.Max,
			Wrench = a.Max.Wrench + b.Wrench.Max,
			HitOrSkidShield = a.Max.HitOrSkidShield + Math.Max(b.Hit.Max, b.SkidShield.Max),
			HitOrWrench = a.Max.HitOrWrench + Math.Max(b.Hit.Max, b.Wrench.Max),
			SkidShieldOrWrench = a.Max.SkidShieldOrWrench + Math.Max(b.SkidShield.Max, b.Wrench.Max)
		}, new Icon<float>
		{
			Hit = a.Mean.Hit + b.Hit.Mean,
			SkidShield = a.Mean.SkidShield + b.SkidShield.Mean,
			Wrench = a.Mean.Wrench + b.Wrench.Mean,
			HitOrSkidShield = a.Mean.HitOrSkidShield + (b.Hit.Mean + b.SkidShield.Mean),
			HitOrWrench = a.Mean.HitOrWrench +( b.Hit.Mean + b.Wrench.Mean),
			SkidShieldOrWrench = a.Mean.SkidShieldOrWrench + (b.SkidShield.Mean + b.Wrench.Mean)
		}));

		// Only the hit-based totals get a minimum, and that minimum is the flat bonus, which they
		// also add to their maximum and mean. The other minimums keep their default.
		return new Icon<Statistics>
		{
			Hit = new Statistics
			{
				Min = Plus ?? default,
				Max = quickStatistics.Max.Hit + (Plus ?? 0),
				Mean = quickStatistics.Mean.Hit + (Plus ?? 0),
			},
			SkidShield = new Statistics
			{
				Max = quickStatistics.Max.SkidShield,
				Mean = quickStatistics.Mean.SkidShield
			},
			Wrench = new Statistics
			{
				Max = quickStatistics.Max.Wrench,
				Mean = quickStatistics.Mean.Wrench,
			},
			HitOrSkidShield = new Statistics
			{
				Min = Plus ?? default,
				Max = quickStatistics.Max.HitOrSkidShield + (Plus ?? 0),
				Mean = quickStatistics.Mean.HitOrSkidShield + (Plus ?? 0),
			},
			HitOrWrench = new Statistics
			{
				Min = Plus ?? default,
				Max = quickStatistics.Max.HitOrWrench + (Plus ?? 0),
				Mean = quickStatistics.Mean.HitOrWrench + (Plus ?? 0),
			},
			SkidShieldOrWrench = new Statistics
			{
				Max = quickStatistics.Max.SkidShieldOrWrench,
				Mean = quickStatistics.Mean.SkidShieldOrWrench
			}
		};
	}

	public Icon<Statistics> GetStatistics()
	{
		// This is the number of faces, so each mean below is the sum of the dice's average icon
		// counts, and the flat bonus for hits: the mean of the whole roll.
		var total = (float)Die.Possibilites.Count();
		// One colour per die, in the same positions as the values of each outcome.
		var diceColors = Dice.SelectMany(o => Enumerable.Repeat(o.Type, o.Count ?? 1)).ToArray();

		// The squared deviations below are measured from these means, not from the mean found by
		// enumeration.
		var means = diceColors.SelectMany(o => Die.Possibilites.Select(oo => DiceType.Count(o, oo.Value))).AsParallel().Aggregate(IconCount.None, (a, b) => a + b).X(o => new Icon<float>
		{
			Hit = o.Hit / total + (Plus ?? 0),
			SkidShield = o.SkidShield / total,
			Wrench = o.Wrench / total,
		});

		var outcomes = Die.Possibilites.Select(o => o.Value).CreateProbability(true).SampleSpace(TotalDice).AsParallel().Select(o =>
		{
			// The outcome values are matched to dice colours by position, in Dice order, and every
			// outcome holds the flat bonus's hits.
			return o.Zip(diceColors, (side, type) => DiceType.Count(type, side)).Aggregate(new IconCount { Hit = (sbyte)(Plus ?? 0) }, (a, b) => a + b);
		}).Select(o => new
		{
			Value = o,
			VarSquared = new Icon<float>
			{
				Hit = MathF.Pow(o.Hit - means.Hit, 2),
				Wrench = MathF.Pow(o.Wrench - means.Wrench, 2),
				SkidShield = MathF.Pow(o.SkidShield - means.SkidShield, 2),
			}
		});

		// Min starts at int.MaxValue and Max at 0 so the first outcome replaces them. Mean is
		// Sum/Count and StdDev is the population form, sqrt(VarSquared/Count). With no outcomes,
		// Min stays at int.MaxValue and the divisions give NaN.
		var result = outcomes.Aggregate((Count: 0, Min: new Icon<int>
		{
			Hit = int.MaxValue,
			SkidShield = int.MaxValue,
			Wrench = int.MaxValue,
		}, Max: new Icon<int>
		{
			Hit = 0,
			SkidShield = 0,
			Wrench = 0,
		}, Sum: new Icon<int>
		{
			Hit = 0,
			SkidShield = 0,
			Wrench = 0,
		}, VarSquared: new Icon<float>
		{
			Hit = 0,
			SkidShield = 0,
			Wrench = 0,
		}), (a, b) => new(a.Count + 1, new Icon<int>
		{
			Hit = Math.Min(a.Min.Hit, b.Value.Hit),
			SkidShield = Math.Min(a.Min.SkidShield, b.Value.SkidShield),
			Wrench = Math.Min(a.Min.Wrench, b.Value.Wrench),
		}, new Icon<int>
		{
			Hit = Math.Max(a.Max.Hit, b.Value.Hit),
			SkidShield = Math.Max(a.Max.SkidShield, b.Value.SkidShield),
			Wrench = Math.Max(a.Max.Wrench, b.Value.Wrench),
		}, new Icon<int>
		{
			Hit = a.Sum.Hit + b.Value.Hit,
			SkidShield = a.Sum.SkidShield + b.Value.SkidShield,
			Wrench = a.Sum.Wrench + b.Value.Wrench,
		}, new Icon<float>
		{
			Hit = a.VarSquared.Hit + b.VarSquared.Hit,
			SkidShield = a.VarSquared.SkidShield + b.VarSquared.SkidShield,
			Wrench = a.VarSquared.Wrench + b.VarSquared.Wrench,
		})).X(o => new
		{
			o.Min,
			o.Max,
			Mean = new Icon<float>
			{
				Hit = (float)o.Sum.Hit / o.Count,
				SkidShield = (float)o.Sum.SkidShield / o.Count,
				Wrench = (float)o.Sum.Wrench / o.Count,
			},
			StdDev = new Icon<float>
			{
				Hit = MathF.Sqrt(o.VarSquared.Hit / o.Count),
				SkidShield = MathF.Sqrt(o.VarSquared.SkidShield / o.Count),
				Wrench = MathF.Sqrt(o.VarSquared.Wrench / o.Count),
			}
		});

		// Only Hit, SkidShield and Wrench are set; the two-icon totals that GetQuickStatistics
		// fills keep their defaults here.
		return new Icon<Statistics>
		{
			Hit = new Statistics
			{
				Min = result.Min.Hit,
				Max = result.Max.Hit,
				Mean = result.Mean.Hit,
				StdDev = result.StdDev.Hit,
			},
			SkidShield = new Statistics
			{
				Min = result.Min.SkidShield,
				Max = result.Max.SkidShield,
				Mean = result.Mean.SkidShield,
				StdDev = result.StdDev.SkidShield,
			},
			Wrench = new Statistics
			{
				Min = result.Min.Wrench,
				Max = result.Max.Wrench,
				Mean = result.Mean.Wrench,
				StdDev = result.StdDev.Wrench,
			}
		};
	}
}
