/*
 * Turns car constructions of card ids into cards, text tables, file text, grid displays and render
 * layouts, and adds cards to constructions. Every card lookup goes through the injected
 * CardBrowser indexer. The HandCannon card is appended at side key 0 to the card list that
 * Cards(cc) returns, and the table, file, text display and layout all read that list, so they all
 * show it; it is left out of the option lists offered for adding. AddCard works out the valid
 * sides, asks the caller to pick when there is more than one, and changes the construction it is
 * given, collecting failure messages.
 */
using System.Collections;
using Jallalio.CarWars.Cards;

namespace Jallalio.CarWars.Services;

public partial class CarBuilder : Service
{
    /// <summary>
    /// Card lookup by id that every method here uses to resolve ids into Card objects.
    /// </summary>
    CardBrowser Browser { get; }

    /// <summary>
    /// Id of the card that Cards(cc) appends at key 0 and that the option lists exclude.
    /// </summary>
    public Id<Card> HandCannon { get; } = "Core.HandCannon";

    public CarBuilder(CardBrowser browser)
    {
        Browser = browser;
    }

    public CarConstruction ParseToken(string token)
    {
        // Each id in the token is resolved to a card through Browser.
        return CarConstruction.ParseToken(token, o => Browser[o]);
    }

    /// <summary>
    /// Lazy iterator, so each Browser lookup happens only as the caller enumerates.
    /// </summary>
    public IEnumerable<Card> GetCards(IEnumerable<Id<Card>> ids)
    {
        foreach (var i in ids)
        {
            yield return Browser[i];
        }
    }

    public IEnumerable<Card> GetCards(BinderBuild build)
    {
        // Slots holding Id<Card>.None are skipped rather than looked up.
        foreach (var i in build.Cards.Where(o => o != Id<Card>.None))
        {
            yield return Browser[i];
        }
    }

    public GameSize GetBuildPointCount(IEnumerable<Id<Card>> ids)
    {
        // The cost is computed from the resolved cards, so each id must exist in Browser.
        return CarConstruction.GetCost(ids.Select(o => Browser[o]));
    }

    public CarConstruction ToCarConstruction(BinderBuild bb)
    {
        var result = new CarConstruction();
        // Each group's key is the side, and each card id in the group is added under that side in
        // the order given.
        foreach (var g in bb.GetConfiguration())
        {
            foreach (var c in g)
            {
                result.Add(g.Key, Browser[c]);
            }
        }
        return result;
    }

    public IEnumerable<KeyValuePair<Sides, Card>> Cards(CarConstruction cc)
    {
        // The construction's cards come first in sorted order, then the extra HandCannon entry
        // with key 0.
        return cc.Sorted().Append(new KeyValuePair<Sides, Card>(0, Browser[HandCannon]));
    }

    public string ToVehicleGuideTableText(CarConstruction cc, bool showCode, Border border = null)
    {
        // A null border falls back to Border.Box.
        return ToVehicleGuideTableLines(cc, showCode, border ?? Border.Box).Join();
    }

    IEnumerable<string> ToVehicleGuideTableLines(CarConstruction cc, bool showCode, Border border)
    {
        // Each row holds name plus set and type on a second line, then the side padded to 5
        // characters, then cost; a "^" prefix marks a card with an incomplete sim rule, and with
        // showCode the card code becomes the first column.
        var rows = Cards(cc)
            .Select(o => new[]
            {
                $"{(o.Value.HasIncompleteSimRule ? "^" : "")}{o.Value.NameTitleString} ({o.Value.SetString}){Environment.NewLine}{o.Value.TypeString}", 
                $"{o.Key.NullIfDefault()}".PadRight(5),
                o.Value.CostString ?? "",
            }
            .X(oo => showCode ? oo.Prepend(o.Value.Code ?? "") : oo)
        );
        return Utility.ToCellLines(Utility.ToTable(rows), true, border);
    }

    public IEnumerable<string> ToFileContentLines(CarConstruction cc, bool showCode)
    {
        // The first line is the token, or an empty line when there is none; every later line
        // starts with "#".
        yield return cc.ToTokenWithFallbackName() ?? "";
        yield return "# " + UserAgent.String;
        // The current UTC time is stamped, so two calls on the same construction give different
        // text.
        yield return "# " + DateTime.UtcNow.ToIso8601();
        yield return "#";
        yield return "# " + cc.GetLabelWithFallbackName().Wrap("\"");
        yield return $"# {cc.GetCost()}";
        yield return "#";
        foreach (var e in ToVehicleGuideTableLines(cc, showCode, Border.InnerDivider))
        {
            yield return "# " + e;
        }
        yield return "#";
    }

    /// <summary>
    /// Label drawn on the border of a card shown for that side; any other value, including 0, gets
    /// no label.
    /// </summary>
    string ToLabel(Sides side) => side switch
    {
        Sides.Front => "front",
        Sides.Left  => ":left",
        Sides.Right => "right:",
        Sides.Back  => ":back:",
        _ => "",
    };

    public string ToCardDisplay(Id<Card> cardId, Sides side, bool cardDetail, TechDisplay td, bool code)
    {
        // A default id renders the back of a card with no side label.
        if (cardId != default(Id<Card>))
        {
            var result = Browser[cardId].ToTextCard(cardDetail, td, code);
            return Utility.WrapBorder(result, Border.Box, ContentAlign.Left, ToLabel(side));
        }
        else
        {
            return Utility.WrapBorder(Card.ToTextBack(cardDetail), Border.Box, ContentAlign.Left);
        }
    }

    public string ToCardDisplay(Card card, string label, bool detail, TechDisplay td, bool code)
    {
        return Utility.WrapBorder(card.ToTextCard(detail, td, code), Border.Box, ContentAlign.Left, label);
    }

    public IEnumerable<string> ToTextDisplay(CarConstruction cc, bool cardDetail, TechDisplay td, bool code)
    {
        // Cards are grouped by side, and the HandCannon entry falls in the group read as
        // ol[Sides.None] below.
        var ol = Cards(cc).ToLookup(o => o.Key, o => o.Value);

        var front = ToSideDisplay(
            ol[Sides.Front], Sides.Front, -4, cardDetail, td, code);
        var left = ToSideDisplay(
            ol[Sides.Left], Sides.Left, 1, cardDetail, td, code);
        var right = ToSideDisplay(
            ol[Sides.Right], Sides.Right, 1, cardDetail, td, code);
        var back = ToSideDisplay(
            ol[Sides.Back], Sides.Back, 4, cardDetail, td, code);
        // The middle column may be as tall as the taller of the left and right columns.
        var midHeight = Math.Max(
            ol[Sides.Left].Count(), ol[Sides.Right].Count());
        // HandCannon goes first only when there are no left or right cards, then drivers, then
        // gunners, then the rest in their original order.
        var midCards = ol[Sides.None]
            .Indexed()
            .OrderByDescending(o => midHeight == 0 && o.Value.Id == HandCannon)
            .ThenByDescending(o => o.Value.Subtype == CardSubtype.Driver)
            .ThenByDescending(o => o.Value.Subtype == CardSubtype.Gunner)
            .ThenBy(o => o.Index)
            .Select(o => o.Value)
            .ToArray();
        // The middle takes up to two cards per unit of height; with midHeight 2 and 5 cards, 4 go
        // to the middle and 1 to the crew row.
        var mid = ToSideDisplay(midCards.Take(midHeight * 2), Sides.None, 2, cardDetail, td, code);
        var crew = ToSideDisplay(midCards.Skip(midHeight * 2), Sides.None, 4, cardDetail, td, code);

        return Utility.ToCellLines(
            new[]
            {
                new[] { front },
                new[] { Utility.ToSingleCellRow(new[] { left, mid, right }, null, true, ContentAlign.Center) },
                new[] { crew },
                new[] { back },
            },
            true,
            Border.None,
            ContentAlign.Center,
            null
        );
    }

    public IEnumerable<Card> Cards(
        Predicate<Card> predicate, 
        IEnumerable<Id<Card>> included, IEnumerable<Id<Card>> excluded
    ) {
        // HandCannon is always excluded, whatever the caller passes; a null excluded list counts
        // as empty.
        excluded = (excluded ?? Enumerable.Empty<Id<Card>>()).Append(HandCannon);
        IEnumerable<Card> sourceSet = Browser.Cards;
        // A null included list means every card in Browser is a candidate.
        if (included != null)
        {
            sourceSet = sourceSet.IntersectBy(included, o => o.Id);
        }
        // IntersectBy and ExceptBy are set operations keyed on Id, so each Id appears at most once
        // in the result.
        return sourceSet
            .ExceptBy(excluded, o => o.Id)
            .Where(o => predicate(o));
    }

    internal RenderLayout ToLayout(CarConstruction cc)
    {
        var ol = Cards(cc).ToLookup(o => o.Key, o => o.Value);
        var front = ToSideLayout(ol[Sides.Front], Sides.Front, -4);
        var left = ToSideLayout(ol[Sides.Left], Sides.Left, 1);
        var right = ToSideLayout(ol[Sides.Right], Sides.Right, 1);
        var back = ToSideLayout(ol[Sides.Back], Sides.Back, 4);
        var midHeight = Math.Max(
            ol[Sides.Left].Count(), ol[Sides.Right].Count());
        var midCards = ol[Sides.None]
            .Indexed()
            .OrderByDescending(o => midHeight == 0 && o.Value.Id == HandCannon)
            .ThenByDescending(o => o.Value.Subtype == CardSubtype.Driver)
            .ThenByDescending(o => o.Value.Subtype == CardSubtype.Gunner)
            .ThenBy(o => o.Index)
            .Select(o => o.Value)
            .ToArray();
        // If two or fewer cards would spill into the crew row, they are kept in the middle
        // instead. For example, with midHeight 1 and 4 cards, midCount 2 becomes 4 and crew is
        // empty. ToTextDisplay does not apply this step.
        var midCount = midHeight * 2;
        if (midCards.Length <= midCount + 2)
        {
            midCount += 2;
        }
        var mid = ToSideLayout(midCards.Take(midCount), Sides.None, 2);
        var crew = ToSideLayout(midCards.Skip(midCount), Sides.None, 4);

        return new RenderLayout { 
            Front = front,
            Left = left,
            Mid = mid,
            Right = right,
            Crew = crew,
            Back = back,
        };
    }

    public Card[] GetAdditionalCardOptions(CarConstruction cc, Id<Card>[] included, Id<Card>[] excluded, string search = null)
    {
        // A null search becomes "." and null include or exclude arrays apply no filter; a card is
        // kept if it is valid on at least one side in SideMap, and when cc is null every card
        // passes.
        return Browser
            .Search(search ?? ".")
            .Where(o => included == null || included.Contains(o.Id))
            .Where(o => excluded == null || !excluded.Contains(o.Id))
            .Except(new[] { Browser[HandCannon] })
            .Where(o => CarConstruction.SideMap.Values.Any(oo => cc?.IsValid(CarConstruction.Kind(oo), o) ?? true))
            .ToArray();
    }


    public async Task<IEnumerable<string>> AddCard(CarConstruction cc, Card card, Func<Sides[], Func<Sides, string>, Task<Sides[]>> selectSideOptions)
    {
        List<string> messages = null;
        // Sides where the construction accepts the card, in enum order.
        var options = CarConstruction.SideMap.Values.Where(o => cc.IsValid(CarConstruction.Kind(o), card)).OrderBy(o => o).ToArray();
        if (!card.IsExclusive)
        {
            if (card.Type == CardType.Weapon || card.Type == CardType.Structure)
            {
                // For a non-exclusive weapon or structure, the valid sides are OR-ed into one
                // mask; with no options the mask is 0.
                var combined = options.IsEmpty() ? 0 : options.Aggregate((a, b) => a | b);
                // Every nonzero named Sides value whose flags all lie in the mask is added, so
                // options Front and Left also offer any named value covering both.
                options = options.Union(Enum.GetValues<Sides>().Where(o => o != 0).Where(o => combined.HasFlag(o))).ToArray();
            }
        }
        if (options.IsEmpty())
        {
            (messages ??= new()).Add($"{card.NameTitleString} cannot be added.");
        }
        else
        {
            options = options.OrderBy(o => o.ToOrderIndex()).ToArray();
            // With a single option there is no prompt; otherwise the caller's callback chooses,
            // and a null result adds nothing and returns null.
            var selected = options.Length == 1
                ? options
                : await selectSideOptions(options, o => o.ToNameValue());
            if (selected != null)
            {
                foreach (var e in selected)
                {
                    // A selection of 0 is added as is, with no splitting into flags.
                    if (e == 0)
                    {
                        messages ??= new();
                        var message = AddCard(cc, card, e);
                        if (message != null)
                        {
                            messages.Add(message);
                        }
                        continue;
                    }
                    // A combined selection adds the card once for each of these four flags it
                    // contains, each checked separately.
                    foreach (var b in new[] { Sides.Front, Sides.Back, Sides.Left, Sides.Right })
                    {
                        if (e.HasFlag(b))
                        {
                            messages ??= new();
                            var message = AddCard(cc, card, b);
                            if (message != null)
                            {
                                messages.Add(message);
                            }
                        }
                    }
                }
            }
        }
        // Null when nothing was attempted; an empty list when every attempted add succeeded.
        return messages;
    }

    string AddCard(CarConstruction cc, Card card, Sides s)
    {
        // Checks again before adding, so a side that fails gets a message instead of being added.
        if (!cc.IsValid(CarConstruction.Kind(s), card))
        {
            return $"{card.NameTitleString} cannot be added to {s.ToNameValue()}.";
        }
        cc.Add(s, card);
        return null;
    }

    public string PlacementString(Sides side)
    {
        // Null for the default side; otherwise the side name with "-mounted" appended.
        return side.NullIfDefault()?.ToString().Append("-mounted");
    }

    public string SideStringPrefix(Sides side, bool abbreviatePlacement)
    {
        if (abbreviatePlacement)
        {
            // Short form is the side name's first letter, or "C" for the default side, then ": ",
            // so Left gives "L: ".
            return (side.NullIfDefault()?.ToString()[0].ToString() ?? "C").Append(": ") ?? "";
        }
        // Long form is the placement text plus a space, or an empty string for the default side.
        return PlacementString(side)?.Append(" ") ?? "";
    }
}
