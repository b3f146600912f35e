/*
 * Wraps a cache of every card, built once from Card.List, for lookup by id or token and for
 * listing, searching, filtering, sorting and measuring cards. Lookups that miss return
 * Card.Unknown instead of null. Wildcard helpers turn semicolon-separated patterns into id sets,
 * and GetCardFilter combines them with incomplete and custom exclusions. Rule helpers add up each
 * card's rules per round phase and lay them out as a display table.
 */
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Rules;
using System.Diagnostics.CodeAnalysis;

namespace Jallalio.CarWars.Services;

public class CardBrowser : Service
{
    /// <summary>
    /// Marks the constructor as unsafe under trimming because it reads Card.List.
    /// </summary>
    [RequiresUnreferencedCode("Calls Card.List")]
    public CardBrowser()
    {
        Cache = IdCache.Create(global::Jallalio.CarWars.Cards.Card.List);
    }

    private IdCache<Cards.Card> Cache { get; }

    /// <summary>
    /// A missing id resolves to Card.Unknown rather than null.
    /// </summary>
    public Cards.Card this[Id<Cards.Card> id] => Cache[id] ?? global::Jallalio.CarWars.Cards.Card.Unknown;

    /// <summary>
    /// The token is first turned into an id through the cache, then that id is looked up.
    /// </summary>
    public Cards.Card this[string token] => Cache[Cache[token]] ?? global::Jallalio.CarWars.Cards.Card.Unknown;

    /// <summary>
    /// Puts the text after the dot on the first line and the text before it, in parentheses, on the
    /// second.
    /// </summary>
    public string TextCardId(Id<global::Jallalio.CarWars.Cards.Card> id)
    {
        return string.Join(Environment.NewLine,
            id.Value.SubstringAfter('.'),
            $"({id.Value.SubstringBefore('.')})"
        );
    }

    public IEnumerable<Id<global::Jallalio.CarWars.Cards.Card>> Ids => Cache.Ids;

    public IEnumerable<string> Codes => Cache.Codes;

    public IEnumerable<Cards.Card> Cards => Cache;

    public IReadOnlyDictionary<Id<Cards.Card>, string[]> WildcardMatch(IEnumerable<string> wildcards)
    {
        return WildcardMatch(wildcards, o => o);
    }

    public IReadOnlyDictionary<Id<Cards.Card>, T[]> WildcardMatch<T>(IEnumerable<string> wildcards, Func<string, T> wildcardToValue)
    {
        return WildcardMatch(Ids, wildcards, wildcardToValue);
    }

    /// <summary>
    /// A wildcard that parses case-insensitively as a TechLevel becomes a predicate on the card's
    /// tech level. Any other wildcard gives null here.
    /// </summary>
    public IReadOnlyDictionary<Id<Cards.Card>, T[]> WildcardMatch<T>(IEnumerable<Id<global::Jallalio.CarWars.Cards.Card>> ids, IEnumerable<string> wildcards, Func<string, T> wildcardToValue)
    {
        return ids.ToWildcardMatchResult(o => o.Value, wildcards, tl =>
        {
            if (!Enum.TryParse(tl, ignoreCase: true, out TechLevel level)) return null;

            return o => this[(Id<global::Jallalio.CarWars.Cards.Card>)o].TechLevel == level;
        }, wildcardToValue);
    }

    /// <summary>
    /// Each word must appear, ignoring case, in at least one of a card's comparison strings. Empty
    /// or blank text leaves no words, so All is true and every card is returned, sorted.
    /// </summary>
    public IEnumerable<Cards.Card> Search(string text)
    {
        var words = text.Split(' ').Where(o => !string.IsNullOrWhiteSpace(o)).ToArray();
        var result = Cards.Where(o => words.All(oo => o.TextSearchComparisons().Any(ooo => ooo.Contains(oo, StringComparison.OrdinalIgnoreCase))));
        return DefaultSort(result);
    }

    /// <summary>
    /// A null list skips that step. A non-null include list whose entries are all blank builds no
    /// tests, so no card passes it. Exclusions are applied after inclusions.
    /// </summary>
    public IEnumerable<Cards.Card> FilteredCards(IEnumerable<string>? include, IEnumerable<string>? exclude)
    {
        var result = Cards;

        if (include != null)
        {
            var tests = include
                .SelectMany(o => o.Split(';'))
                .Select(o => o.Trim())
                .Where(o => o.Length > 0)
                .Select(o => o.AsWildcardMatch())
                .ToArray();

            result = result.IntersectBy(Ids.Where(o => tests.Any(oo => oo(o.Value))), o => o.Id);
        }

        if (exclude != null)
        {
            var tests = exclude
                .SelectMany(o => o.Split(';'))
                .Select(o => o.Trim())
                .Where(o => o.Length > 0)
                .Select(o => o.AsWildcardMatch())
                .ToArray();

            result = result.ExceptBy(Ids.Where(o => tests.Any(oo => oo(o.Value))), o => o.Id);
        }

        return result;
    }

    public IEnumerable<Cards.Card> DefaultSort()
    {
        return DefaultSort(Cards);
    }

    /// <summary>
    /// Sorts by type, subtype, higher build cost, higher crew cost, name, then set. The
    /// null-conditional keys let null entries sort without throwing.
    /// </summary>
    public IEnumerable<Cards.Card> DefaultSort(IEnumerable<Cards.Card> cards)
    {
        return cards.OrderBy(o => o?.Type).ThenBy(o => o?.Subtype).ThenByDescending(o => o?.BuildPointCost).ThenByDescending(o => o?.CrewPointCost).ThenBy(o => o?.Name).ThenBy(o => o?.Set);
    }

    /// <summary>
    /// For each card in id order, yields its id, the line count of its text card and the length of
    /// its widest line.
    /// </summary>
    public IEnumerable<(Id<global::Jallalio.CarWars.Cards.Card>, int, int)> TextCardMetrics(bool detail, TechDisplay tech, bool code)
    {
        foreach (var card in Cache.OrderBy(o => o.Id))
        {
            var lines = card.ToTextCard(detail, tech, code).Split(Environment.NewLine);
            yield return (card.Id, lines.Length, lines.Max(o => o.Length));
        }
    }

    public IEnumerable<(Id<global::Jallalio.CarWars.Cards.Card>, int, int)> TextCardCellMetrics(bool detail, TechDisplay tech, bool code)
    {
        foreach (var card in Cache.OrderBy(o => o.Id))
        {
            var lines = card.ToTextCard(detail, tech, code).ToTable().ToCellLines().ToArray();
            yield return (card.Id, lines.Length, lines.Max(o => o.Length));
        }
    }

    /// <summary>
    /// Sums each card's rules per RoundSequence value, starting from RuleResult.None. Phases with
    /// no resulting rules are left out of the dictionary.
    /// </summary>
    public IReadOnlyDictionary<RoundSequence, RuleResult> GetRuleModifications(IEnumerable<Cards.Card> cards)
    {
        return Enum.GetValues<RoundSequence>()
            .Select(o => new { Phase = o, Rules = cards.Aggregate(RuleResult.None, (a, b) => a + b.GetRules(o, null)) })
            .Where(o => o.Rules.Any())
            .ToDictionary(o => o.Phase, o => o.Rules);
    }

    /// <summary>
    /// Builds one row per phase in enum order. The first cell is the title-cased phase name, with
    /// any alternate text lowercased in parentheses on the next line. The second cell holds the
    /// distinct rule texts wrapped to 64 columns, separated by blank lines.
    /// </summary>
    public string[][] ToRuleDisplayTable(IEnumerable<Cards.Card> cards)
    {
        return GetRuleModifications(cards).OrderBy(o => o.Key).Select(phase => new[]
        {
            phase.Key.ToNameValue()?.RemoveAlternateText(out string? altText).ToUpperTitle().Append(altText is not null ? altText.ToLowerInvariant().Wrap("(", ")").Prepend(Environment.NewLine) : null) ?? "",
            new[]
            {
                RedactedUtility.IfRedacted(phase.Value.Text.Distinct(), o => o.Select(oo => oo.Obscure(Card.Motto).ToRansomNoteCase()).ToArray())
                    .Select(o => o.WrapLinesInCell(64, Border.None))
                    .X(o =>
                    {
                        // With neither token count set, the text blocks are returned unchanged.
                        if (phase.Value.AceTokens.HasValue == false && phase.Value.ControlTokens.HasValue == false) return o;

                        // Adds a centred row above the text, with one boxed entry for each token
                        // count that has a value.
                        return o.Prepend(Utility.ToSingleCellRow(new string?[]
                        {
                            phase.Value.AceTokens.HasValue ? $"+ {phase.Value.AceTokens} {Icon.Token.Ace}".WrapBorder(Border.Box, ContentAlign.Left) : null,
                            phase.Value.ControlTokens.HasValue ? $"+ {phase.Value.ControlTokens} {Icon.Token.Control}".WrapBorder(Border.Box, ContentAlign.Left) : null
                        }.WhereNotNull(), null, true, ContentAlign.Center));
                    })
                    .Join($"{Environment.NewLine}{Environment.NewLine}"),
            }.Join(),
        }).ToTable();
    }

    /// <summary>
    /// Null wildcard arrays give a null list, not an empty one. Example: includes {A, B} and
    /// excludes {B} give Included {A}.
    /// </summary>
    public CardFilter GetCardFilter(string[]? searchCardIdWildcard, string[]? ignoreCardIdWildcard, bool excludeIncomplete, bool includeCustom)
    {
        var includes = searchCardIdWildcard == null ? null : SplitWildcards(searchCardIdWildcard).X(o => WildcardMatch(o).Keys.ToArray());
        var excludes = ignoreCardIdWildcard == null ? null : SplitWildcards(ignoreCardIdWildcard).X(o => WildcardMatch(o).Keys.ToArray());

        if (excludeIncomplete)
        {
            excludes = (excludes ?? Array.Empty<Id<global::Jallalio.CarWars.Cards.Card>>()).Union(Cards.Where(o => o.HasIncompleteSimRule).Select(o => o.Id)).ToArray();
        }

        if (includeCustom == false)
        {
            // Unless custom cards are wanted, ids matching Custom.* or Playtest.* are added to the
            // exclusions.
            excludes = (excludes ?? Array.Empty<Id<global::Jallalio.CarWars.Cards.Card>>()).Union(WildcardMatch(new[] { "Custom.*", "Playtest.*" }).Keys).ToArray();
        }

        if (includes is not null && excludes is not null)
        {
            includes = includes.Except(excludes).ToArray();
        }

        return new() { Included = includes, Excluded = excludes };
    }

    /// <summary>
    /// Example: ["a; b", "a"] gives ["a", "b"] after splitting, trimming, dropping blanks and
    /// removing duplicates.
    /// </summary>
    internal static string[] SplitWildcards(string[] values)
    {
        return values
            .SelectMany(o => o.Split(';'))
            .Select(o => o.Trim())
            .Where(o => o.Length > 0)
            .Distinct()
            .ToArray();
    }
}
