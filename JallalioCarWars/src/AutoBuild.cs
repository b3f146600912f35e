/*
 * Builds a random car from the allowed card pool, either by filling mount sides in repeated passes
 * or by filling the binder's 16 slots once. AutoCreateCarConstruction takes the cached card
 * filter, gathers and shuffles the allowed cards, and turns the Weight patterns into per-card
 * weight overrides before handing off to one of the two builders. Each pick is a weighted random
 * choice. GetDynamicWeight scores a card zero once its per-color limit is reached; otherwise it
 * raises the score of cards that already sit on the opposite or same side. The card filter is
 * reset whenever FilterOptions raises PropertyChanged, and Verbose progress goes through Out.
 */
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Services;
using Jallalio.ComponentModel;

namespace Jallalio.CarWars
{
    public class AutoBuild
    {
        public bool Verbose { get; set; }
        public bool IgnoreNumberPerColorLimit { get; set; }
        /// <summary>
        /// Each string holds semicolon-separated "pattern:factor" pairs, read by
        /// ToWildcardWeightPairs; a pattern given several times gets the average of its factors.
        /// </summary>
        public string[] Weight { get; set; }
        public bool WeightByNumberPerColor { get; set; }
        public bool WeightByPointCostSquared { get; set; }
        public bool IsBinderBuild { get; set; }
        private Auto<CardFilter> CardFilter { get; }
        private CardBrowser Browser { get; }
        private CarBuilder Builder { get; }

        /// <summary>
        /// Defaults to a no-op, so logging calls need no null check; null is passed to it to mark a
        /// blank separator.
        /// </summary>
        public Action<string> Out { get; set; } = _ => { };
        public P<FilterOptions> FilterOptions { get; } = new();

        public AutoBuild(CardBrowser browser, CarBuilder builder)
        {
            Browser = browser;
            Builder = builder;
            // GetCardFilter supplies the value, and ResetValue is called on every FilterOptions
            // change so that the next read reflects the new options.
            CardFilter = Auto.Create(GetCardFilter);
            FilterOptions.PropertyChanged += (_, _) => CardFilter.ResetValue();
        }

        private CarConstruction CreateRandomConstruction(GameSize gs, Card[] cards, IReadOnlyDictionary<Id<Card>, float> weights)
        {
            CarConstruction carConstruction = new() { Limit = gs };
            // Seven mount kinds are shuffled and each is followed by its Opposite, giving 14
            // entries, so every chosen side is paired with its counterpart.
            var mounts = new[]
            {
                CardSlotKind.FrontMount, CardSlotKind.FrontMount, CardSlotKind.FrontMount,
                CardSlotKind.LeftMount, CardSlotKind.RightMount,
                CardSlotKind.NonMount, CardSlotKind.NonMount,
            }
            .Shuffle()
            .SelectMany(o =>
            {
                return new[] { o, o.Opposite };
            })
            .ToArray();
            var loading = true;

            // Passes over all 14 entries repeat until a full pass adds nothing; each entry adds at
            // most one card per pass.
            while (loading)
            {
                loading = false;
                foreach (var mount in mounts)
                {
                    // A default Side is shown as "Crew area"; the label is used only in verbose
                    // output.
                    var side = new
                    {
                        Label = (mount.Side.NullIfDefault()?.ToDisplayValue().Append(" side") ?? "Crew area").ToUpperInvariant()
                    };
                    // Candidates are re-filtered on every step because each added card changes
                    // what the construction accepts.
                    var candidates = cards
                        .Where(o => carConstruction.IsValid(mount, o))
                        .ToArray();
                    var selected = candidates
                        .RandomElementByWeight(o => GetDynamicWeight(o, weights, carConstruction, mount.Side));

                    // A null selection means no candidate could be picked, for example when every
                    // weight is zero.
                    if (selected != null)
                    {
                        loading = true;
                        carConstruction.Add(mount.Side, selected);
                        if (Verbose) Out($"{side.Label}: {selected} chosen from {candidates.Length} candidates.");
                    }
                }
            }

            return carConstruction;
        }

        /// <summary>
        /// Unlike CreateRandomConstruction, this makes a single pass: each of the 16 slots is
        /// visited once in shuffled order and gets at most one card, which is also stored at its
        /// binder position.
        /// </summary>
        private BinderBuild CreateRandomBuild(GameSize gs, Card[] cards, Dictionary<Id<Card>, float> weights)
        {
            BinderBuild binderBuild = new();
            CarConstruction carConstruction = new() { Limit = gs };
            var open = binderBuild.Slots().Shuffle();

            foreach (var slot in open)
            {
                var candidates = cards
                    .Where(o => carConstruction.IsValid(slot.Kind, o))
                    .ToArray();
                var selected = candidates
                    .RandomElementByWeight(o => GetDynamicWeight(o, weights, carConstruction, slot.Kind.Side));

                if (selected != null)
                {
                    carConstruction.Add(slot.Kind.Side, selected);
                    binderBuild[slot.Position] = selected;
                    if (Verbose) Out($"{slot} filled with {selected} from {candidates.Length} candidates.");
                }
                else if (Verbose)
                {
                    Out($"{slot} has no cards available.");
                }
            }

            return binderBuild;
        }

        /// <summary>
        /// Example: a card with two copies placed, one on the opposite side and one on an unrelated
        /// side, gets 100^1 × 10^0 × 2^1 = 200, then multiplied by its override, or by its base
        /// weight when weights has no entry or is null.
        /// </summary>
        private float GetDynamicWeight(Card card, IReadOnlyDictionary<Id<Card>, float> weights, CarConstruction cc, Sides targetSide)
        {
            // exact number per color limit
            int numSelf = cc.Cards.Count(o => o.Id == card.Id);
            if (!IgnoreNumberPerColorLimit && numSelf >= card.NumberPerColor)
            {
                return 0;
            }

            // add exponential weight for inverse matches on sides
            int numOpposite = cc[targetSide.ToOpposite()].Count(o => o.Id == card.Id);
            int numAdjacent = cc[targetSide].Count(o => o.Id == card.Id);

            // Copies on the opposite side weigh far more than copies on the target side, and those
            // in turn more than copies elsewhere, which favours mirrored builds.
            float weight = MathF.Pow(100, numOpposite) * MathF.Pow(10, numAdjacent) * MathF.Pow(2, numSelf - (numOpposite + numAdjacent));

            weight *= weights?.GetValueOrNull(card) ?? GetBaseWeight(card);

            return weight;
        }

        private Dictionary<Id<Card>, float> GetWeightOverrides(Card[] cards)
        {
            var collected = GetCardWeightOverrides(cards.Select(o => o.Id));

            // The overrides are only listed when Verbose is set, sorted by weight descending and
            // then by id.
            if (!Verbose) return collected;
            if (collected == null) return collected;
            foreach (var (key, value) in collected.OrderByDescending(o => o.Value).ThenBy(o => o.Key))
            {
                Out($"{key}: {value}");
            }
            return collected;
        }
        
        /// <summary>
        /// Repeated patterns are averaged first. Each card id's matched factors are then averaged
        /// and multiplied by its base weight, so an override replaces the base weight rather than
        /// scaling it twice. Example: factors 2 and 4 for one id with base 1 give 3.
        /// </summary>
        private Dictionary<Id<Card>, float> GetCardWeightOverrides(IEnumerable<Id<Card>> ids)
        {
            var pairs = (Weight ?? Enumerable.Empty<string>())
                .SelectMany(ToWildcardWeightPairs)
                .ToLookup(o => o.Key, o => o.Value)
                .ToDictionary(o => o.Key, o => o.Average());
            return Browser.WildcardMatch(ids, pairs.Keys, o => pairs[o])
                .ToDictionary(o => o.Key, o => o.Value.Average() * GetBaseWeight(Browser[o.Key]));
        }

        /// <summary>
        /// Blank items are skipped, so a trailing ';' is harmless. The iterator is lazy, so its
        /// ArgumentExceptions surface only when ToLookup enumerates it.
        /// </summary>
        private IEnumerable<KeyValuePair<string, float>> ToWildcardWeightPairs(string value)
        {
            foreach (var item in value.Split(';'))
            {
                if (string.IsNullOrWhiteSpace(item)) continue;
                var split = item.Split(':');
                if (split.Length == 2)
                {
                    var id = split[0];
                    // The factor is read in the invariant culture, so its decimal separator is a
                    // point on every machine.
                    if (!float.TryParse(split[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float weight)) throw new ArgumentException($"Not a valid factor (\"{split[1]}\")");
                    yield return KeyValuePair.Create(id, weight);
                }
                else
                {
                    throw new ArgumentException($"Invalid wildcard pair (\"{item}\").");
                }
            }
        }

        /// <summary>
        /// With both options off, every card weighs 1.
        /// </summary>
        private float GetBaseWeight(Card card)
        {
            float weight = 1f;

            if (WeightByNumberPerColor)
            {
                weight *= GetWeightByNumberPerColor(card);
            }

            if (WeightByPointCostSquared)
            {
                weight *= GetWeightByCostPlusOneSquared(card);
            }

            return weight;
        }

        /// <summary>
        /// Example: a build cost of 3 and a crew cost of 1 give (3+1+1)² = 25; a card with no costs
        /// gives 1.
        /// </summary>
        private float GetWeightByCostPlusOneSquared(Card c)
        {
            return MathF.Pow(Math.Abs(c.BuildPointCost ?? 0) + Math.Abs(c.CrewPointCost ?? 0) + 1, 2);
        }

        private float GetWeightByNumberPerColor(Card c)
        {
            // A card whose NumberPerColor is 0 gets a base weight of 0.
            return c.NumberPerColor;
        }

        public CarConstruction AutoCreateCarConstruction(GameSize gs)
        {
            if (Verbose)
            {
                Out($"Target Cost: {gs}");
                Out(null);
            }

            var cardFilter = CardFilter.Value;
            // Cards are kept only if the game size allows them and they pass the filter's included
            // and excluded sets.
            var allCards = Builder
                .Cards(o => gs.IsAllowed(o), cardFilter.Included, cardFilter.Excluded)
                .Shuffle()
                .ToArray();
            var weights = GetWeightOverrides(allCards);
            CarConstruction carConstruction = null;

            if (IsBinderBuild)
            {
                var binder = CreateRandomBuild(gs, allCards, weights);
                // The binder is converted into a construction so that both modes return the same
                // type.
                carConstruction = Builder.ToCarConstruction(binder);
            }
            else
            {
                carConstruction = CreateRandomConstruction(gs, allCards, weights);
            }

            if (Verbose)
            {
                Out(null);
            }

            return carConstruction;
        }

        private CardFilter GetCardFilter()
        {
            var opts = FilterOptions.Value;
            // When FilterOptions has no value, incomplete cards are excluded and custom cards are
            // left out.
            CardFilter result = Browser.GetCardFilter(opts?.Search, opts?.Ignore, opts?.ExcludeIncomplete ?? true, opts?.IncludeCustom ?? false);
            if (Verbose)
            {
                // The excluded message is written only when something was actually excluded.
                if (result.Excluded?.Any() ?? false) Out(result.ExcludedMessage);
                Out(result.IncludedMessage);
            }
            return result;
        }
    }
}
