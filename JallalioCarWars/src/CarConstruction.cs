/*
 * Models a car build as cards grouped by mounting side and enforces placement and budget rules on
 * every Add. It also converts builds to and from a compact text token. ToTokenSansComment writes
 * the token and ParseToken with ParseTokenRegex reads it back; both use "tcwb", then per-side
 * codes separated by 'x', then 'r', a two-hex-digit CRC-8 and 'z', optionally followed by "/name".
 * GetCost totals the cards, and IsValid reuses it to test a candidate against Limit. Names come
 * from SetName or from a suggestion derived from the token, and ToBinderBuild places the same
 * cards into binder slots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Jallalio.CarWars;

public class CarConstruction
{
    /// <summary>
    /// When null, IsValid skips the allowance and cost checks; cards added before it is set, such
    /// as through the layout constructor, are not rechecked later.
    /// </summary>
    public GameSize? Limit { get; set; }
    /// <summary>
    /// Kebab-cased name; ToToken appends it after '/'.
    /// </summary>
    public string Comment { get; private set; }
    public string Label { get; private set; }
    /// <summary>
    /// All five lists exist up front, so indexing by any defined Sides value always finds a list;
    /// cards under Sides.None sit on no mount.
    /// </summary>
    private IDictionary<Sides, List<Cards.Card>> CardLayout { get; } = new Dictionary<Sides, List<Cards.Card>>()
    {
        [Sides.Front] = new List<Cards.Card>(),
        [Sides.Back] = new List<Cards.Card>(),
        [Sides.Left] = new List<Cards.Card>(),
        [Sides.Right] = new List<Cards.Card>(),
        [Sides.None] = new List<Cards.Card>()
    };
    public CarConstruction() { }
    /// <summary>
    /// Sends every card through Add so the same placement rules apply as in manual building. Limit
    /// is still null here, so only rule checks run and no budget checks; a card that breaks a rule
    /// throws InvalidOperationException.
    /// </summary>
    private CarConstruction(ILookup<Sides, Cards.Card> layout)
    {
        foreach (var it in layout)
            foreach (var card in it)
                Add(it.Key, card);
    }
    public void SetName(string name)
    {
        // A null name clears both Comment and Label through the null-conditional chain.
        Comment = name?.ToKebabForNonAlphaNumeric();
        Label = Comment?.ToPaddedDash().ToWords().ToUpperInvariant().ToUpperTitle();
    }
    public string GetNameSuggestion()
    {
        // Uses the token without the name, so the suggestion depends only on the cards; because
        // codes are sorted per side, the order cards were added in does not change it.
        var token = ToTokenSansComment();
        // Known tokens get a fixed name; otherwise the first two values of the token's
        // ToMD5HashFloat16 result are each passed to Names.Get and concatenated with no separator.
        return CustomNameSuggestion(token) ?? Utility.Join(token.ToMD5HashFloat16()
            .Take(2)
            .Select(o => Names.Get(o))
        , string.Empty);
    }
    public string GetLabelWithFallbackName()
    {
        // The fallback runs through the same chain SetName uses, so a suggested name is formatted
        // like a set one.
        return Label ?? GetNameSuggestion()
        .ToKebabForNonAlphaNumeric()
        .ToPaddedDash()
        .ToWords()
        .ToUpperInvariant()
        .ToUpperTitle();
    }
    private static string CustomNameSuggestion(string token)
    {
        // Exact, case-sensitive match on the whole token including its checksum; any other token
        // returns null so GetNameSuggestion falls back.
        switch (token)
        {
            case "tcwbxxxxrbez": return "GunInTheGlovebox";
            case "tcwbxxxx39e5r36z": return "SoloRookieDriver";
            case "tcwbxxxx734br5dz": return "SoloRookieGunner";
            case "tcwbxxxx39e5734br51z": return "DualRookieDueler";
            case "tcwbxxxx287339e5r4fz": return "RookieAndHound";
            case "tcwbxxxx264a734bra9z": return "WingnutAndRookie";
            case "tcwbxxxx264a2873r9cz": return "WingnutAndHound";
            case "tcwb4554xxxx39e5734bre9z": return "DualRookieAndBeer";
            case "tcwb4554xxxx287339e5rf7z": return "RookieAndHoundAndBeer";
            case "tcwb4554xxxx264a734br11z": return "WingnutAndRookieAndBeer";
            case "tcwb4554xxxx264a2873r24z": return "WingnutAndHoundAndBeer";
            case "tcwb4554xxxx264ar51z": return "Trouble";
            case "tcwbxxxx5253d37cr10z": return "LegendaryCrew";
            case "tcwbxxxx7f0c90e9ra2z": return "TwoVets";
            case "tcwbxxxx0147c226r92z": return "PairOfAmateurs";
            case "tcwb1cb11cb1x1265f865x79e9a33dx7868fd03x01471e4d396943fb663bc017c2ece247r67z": return "BinderBuildExample";
            case "tcwb2aea4554a33dc543d526x1f8651a3a799ab00d526xd526xd526x7ed77f0cb9b5c017c226r93z": return "SuperAce-Jallalio";
            case "tcwb276ac9b8x7868fd03x276ac9b8x276ac9b8x0fd2264a43fb75227e4490e9r78z": return "SuperAceKiller-Jallalio";
            case "tcwb46d446d4x46d446d4x7e59x7e59x943cd4edf555r71z": return "Dragon-RecordSheet-Small";
            case "tcwb2aeacd1fcd1fxx5183x5183x516b734bcc9er11z": return "Scarab-RecordSheet-Small";
            case "tcwb46d446d4x34a834a8x0ee67868x0ee6fd03x06ba1c25aba3r61z": return "Slipstream-RecordSheet-Small";
            case "tcwb2ae15eb7xx5eb7ac80x5eb7ac80x39e57522c226r56z": return "Superflash-RecordSheet-Small";
            case "tcwb2ae1xab00ac80ac80xb4fdxb4fdx3a78663b734br0cz": return "Typhoon-RecordSheet-Small";
            case "tcwb3ddaedbfxedbfxxx734ba02eca80r6az": return "Warhawk-RecordSheet-Small";

            case "tcwb5eb7ac80ac80x04e604e6x1c84dfdbx1c84dfdbx3a78516b90e9r15z": return "Boomerang-RecordSheet-Large";
            case "tcwb0ae20ae2x5bdcd049x46d4521dx46d4521dx04fb734bf3ber0az": return "Butcher-RecordSheet-Large";
            case "tcwb46d446d4dd68x5aa95aa9dd68xb674dd68edbfxdd68edbfx39e5858arb7z": return "Goblin-RecordSheet-Large";
            case "tcwb0d5cf83exx2520abf9x2520abf9x0d6fd4ede8fbrc0z": return "Hammer-RecordSheet-Large";
            case "tcwb0d5c229exdfdbx2520abf9x2520abf9x0d6fd4ede8fbr00z": return "Hammer-RecordSheetAsPrinted-Large";
            case "tcwba4faxcc01cdedx5e197e59x5e197e59x4eb154677f0cr5az": return "Hotshot-RecordSheet-Large";
            case "tcwb0129abf9c543x1f86ab00dfdbx0ee6f281x0ee6f281x099b90e9a02er04z": return "Jackrabbit-RecordSheet-Large";
        }
        return null;
    }
    /// <summary>
    /// Values outside the five defined sides throw instead of mapping to a slot kind.
    /// </summary>
    public static CardSlotKind Kind(Sides side) => side switch
    {
        Sides.Front => CardSlotKind.FrontMount,
        Sides.Back => CardSlotKind.BackMount,
        Sides.Left => CardSlotKind.LeftMount,
        Sides.Right => CardSlotKind.RightMount,
        Sides.None => CardSlotKind.NonMount,
        _ => throw new ArgumentOutOfRangeException(nameof(side)),
    };
    public void Add(Sides side, Cards.Card c)
    {
        // When NullIfDefault yields null, the " on side ..." part of the message is left out.
        if (!IsValid(Kind(side), c))
            throw new InvalidOperationException($"Adding {c}{side.NullIfDefault()?.ToNameValue()?.Prepend(" on side ")} is not allowed.");
        CardLayout[side].Add(c);
    }
    public void Remove(Sides side, Cards.Card c)
    {
        // List.Remove drops only the first equal instance and does nothing if the card is not on
        // that side.
        CardLayout[side].Remove(c);
    }
    /// <summary>
    /// Checks the candidate against every card already placed on any side, so all rules except the
    /// structure rule are car-wide.
    /// </summary>
    public bool IsValid(CardSlotKind kind, Cards.Card card)
    {
        if (!kind.IsValid(card))
            return false;
        // At most one exclusive card per car, whatever its side.
        if (card.IsExclusive)
        {
            if (Cards.Any(o => o.IsExclusive))
                return false;
        }
        // One driver and one gunner per car.
        if (card.Subtype == CarWars.Cards.CardSubtype.Driver)
        {
            if (Cards.Any(o => o.Subtype == CarWars.Cards.CardSubtype.Driver))
                return false;
        }
        if (card.Subtype == CarWars.Cards.CardSubtype.Gunner)
        {
            if (Cards.Any(o => o.Subtype == CarWars.Cards.CardSubtype.Gunner))
                return false;
        }
        // Skills, accessories and sidearms may not repeat an Id already in the build.
        if (card.Type == CarWars.Cards.CardType.Skill)
        {
            if (Cards.Any(o => o.Id == card.Id))
                return false;
        }
        if (card.Type == CarWars.Cards.CardType.Accessory)
        {
            if (Cards.Any(o => o.Id == card.Id))
                return false;
        }
        // Upgrades and gear also clash with any card of the same subtype; the null test stops
        // cards without a subtype from matching each other.
        if (card.Type == CarWars.Cards.CardType.Upgrade)
        {
            if (Cards.Any(o => o.Id == card.Id || (o.Subtype != null && o.Subtype == card.Subtype)))
                return false;
        }
        if (card.Type == CarWars.Cards.CardType.Gear)
        {
            if (Cards.Any(o => o.Id == card.Id || (o.Subtype != null && o.Subtype == card.Subtype)))
                return false;
        }
        if (card.Type == CarWars.Cards.CardType.Sidearm)
        {
            if (Cards.Any(o => o.Id == card.Id))
                return false;
        }
        // One structure card per mounted side; the None side takes any number.
        if (card.Type == CarWars.Cards.CardType.Structure && kind.Side != Sides.None)
        {
            if (CardLayout[kind.Side].Any(o => o.Type == CarWars.Cards.CardType.Structure))
                return false;
        }
        if (Limit.HasValue)
        {
            if (!Limit.Value.IsAllowed(card))
                return false;
            // Builds the projected total from the current cards plus the candidate and passes it
            // to X with a predicate that holds only while both Build and Crew stay within the
            // limit.
            if (!GetCost(Cards.Append(card)).X(o => o.Build <= Limit.Value.Build && o.Crew <= Limit.Value.Crew))
                return false;
        }
        return true;
    }
    public GameSize GetCost() => GetCost(Cards);
    public static GameSize GetCost(IEnumerable<Cards.Card> cards)
    {
        var indexed = cards.Indexed().ToArray();
        GameSize cost = default;
        GameSizeType? sizeOverride = null;
        foreach (var card in indexed)
        {
            // With FreeAdditional n, a copy is charged when its count of earlier copies with the
            // same Id is a multiple of n + 1. For n = 1 the first copy (0 earlier) is charged, the
            // second (1 % 2 = 1) is free and the third (2 % 2 = 0) is charged again.
            if (card.Value.FreeAdditional < 1 || indexed.Take(card.Index).Count(o => o.Value.Id == card.Value.Id) % (card.Value.FreeAdditional + 1) == 0)
            {
                cost = new GameSize()
                {
                    Armor = 0,
                    Build = cost.Build + (card.Value.BuildPointCost ?? 0),
                    Crew = cost.Crew + (card.Value.CrewPointCost ?? 0)
                };
            }

            // The first card costing 6 or more in build or crew points marks the build Large; a
            // null cost compares false.
            if (sizeOverride == null && (card.Value.BuildPointCost >= 6 || card.Value.CrewPointCost >= 6))
                sizeOverride = GameSizeType.Large;
        }
        // Armor is Build divided by 4 plus cost.Armor, which the loop keeps at 0; Build 8 gives
        // Armor 2.
        return new GameSize()
        {
            Armor = (cost.Build / 4) + cost.Armor,
            Crew = cost.Crew,
            Build = cost.Build,
            SizeOverride = sizeOverride
        };
    }
    /// <summary>
    /// Flattened view over all sides; IsValid and GetCost count through it.
    /// </summary>
    public IEnumerable<Cards.Card> Cards => CardLayout.SelectMany(o => o.Value);
    public IEnumerable<Cards.Card> this [Sides side] => CardLayout[side];
    /// <summary>
    /// Orders by type, then higher build cost first, then cards with a subtype before those
    /// without, then by subtype, Id and side.
    /// </summary>
    public IEnumerable<KeyValuePair<Sides, Cards.Card>> Sorted() => CardLayout
        .SelectMany(o => o.Value.Select(oo => new
        {
            Side = o.Key,
            Card = oo
        }))
        .OrderBy(o => o.Card.Type)
        .ThenByDescending(o => o.Card.BuildPointCost)
        .ThenByDescending(o => o.Card.Subtype != null)
        .ThenBy(o => o.Card.Subtype)
        .ThenBy(o => o.Card.Id)
        .ThenBy(o => o.Side)
        .Select(o => KeyValuePair.Create(o.Side, o.Card));
    public static CarConstruction Create(ILookup<Sides, Cards.Card> layout)
    {
        return new CarConstruction(layout);
    }
    /// <summary>
    /// ParseTokenRegex matches these keys against the regex group names.
    /// </summary>
    public static IReadOnlyDictionary<string, Sides> SideMap { get; } =
        Utility.CreateMap(new[] { Sides.Front, Sides.Back, Sides.Left, Sides.Right, Sides.None });
    public static CarConstruction ParseToken(string value, Func<string, Cards.Card> getCode)
    {
        // Text after '/' is the URI-escaped name; without '/', the whole value is the token and
        // the name stays null.
        var name = value.SubstringAfter('/')?.UnescapeUriDataString();
        // getCode resolves each four-character code, then the constructor applies Add's rules to
        // every card.
        var car = new CarConstruction(ParseTokenRegex(value.SubstringBefore('/') ?? value)
              .ToLookup(o => o.Key, o => getCode(o.Value)));
        if (name != null)
            car.SetName(name);
        return car;
    }
    public static IEnumerable<string> TokensFromFile(string path)
    {
        // Reads only existing files whose name ends in .tcwb in any case; otherwise nothing is
        // yielded. Lines starting with '#' and blank lines are dropped, and the rest are trimmed.
        if (path.EndsWithAny(StringComparison.OrdinalIgnoreCase, ".tcwb") && File.Exists(path))
            foreach (var it in File.ReadAllLines(path)
            .Select(o => o.NullIf(oo => oo.StartsWith('#'))?.NullIfWhitespace()?.Trim())
            .WhereNotNull())
                yield return it;
    }
    public static IEnumerable<string> TokensFromFileStream(Stream stream)
    {
        // The reader disposes the given stream when enumeration ends; reading is lazy, so the
        // stream must stay open until the sequence is consumed.
        using var reader = new StreamReader(stream);
        foreach (var it in reader.ProjectWhile(o => o.ReadLine(), o => o != null)
        .Select(o => o.NullIf(oo => oo.StartsWith('#'))?.NullIfWhitespace()?.Trim())
        .WhereNotNull())
            yield return it;
    }
    private static IEnumerable<KeyValuePair<Sides, string>> ParseTokenRegex(string value)
    {
        // Takes the part between "tcwb" and the first "r", the same span ToTokenSansComment
        // hashes.
        string body = value
                .SubstringAfter("tcwb")
                ?.SubstringBefore("r");
        // Each side holds zero or more codes of four hex digits; every one is kept in that group's
        // Captures, in order.
        const string pattern = "^tcwb(?<Front>[0-9a-f]{4})*x(?<Back>[0-9a-f]{4})*x(?<Left>[0-9a-f]{4})*x(?<Right>[0-9a-f]{4})*x(?<None>[0-9a-f]{4})*r(?<crc8>[0-9a-f]{2})z$";
        const RegexOptions regexOptions = RegexOptions.CultureInvariant | RegexOptions.IgnoreCase;
        var matches = Regex.Matches(value, pattern, regexOptions);
        // The anchors allow at most one match; with none, the call throws.
        if (!matches.Any(o => o.Success))
            throw new ArgumentException("Invalid build: " + value);
        foreach (var m in matches.Where(o => o.Success))
        {
            foreach (var it in m.Groups.Keys)
            {
                // Groups not in SideMap, such as the whole-match group, are skipped unless they
                // are the crc8 group.
                if (SideMap.TryGetValue(it, out var side))
                {
                    foreach (var code in m.Groups[it].Captures.Select(o => o.Value))
                    {
                        yield return KeyValuePair.Create(side, code);
                    }
                }
                else if (it == "crc8" && body is not null)
                {
                    var crc8 = m.Groups[it].Captures.First().Value;
                    // Recomputes the checksum as two lowercase hex digits and compares the
                    // strings. Because this is an iterator, the throw happens only during
                    // enumeration; ParseToken's ToLookup enumerates it fully.
                    if ($"{Crc8.ToCrc8(body):x2}" != crc8)
                        throw new ArgumentException("Invalid build checksum: " + value);
                }
            }
        }
    }
    /// <summary>
    /// When Comment is null, Prepend yields null and the token stands alone.
    /// </summary>
    public string ToToken() => ToTokenSansComment() + Comment?.Prepend("/");
    public string ToFileName()
    {
        // Removes invalid file-name characters and turns spaces into dashes.
        return (Comment ?? GetNameSuggestion().ToKebabForNonAlphaNumeric())
            .RemoveAny(Path.GetInvalidFileNameChars()).Replace(' ', '-');
    }
    /// <summary>
    /// Always ends with a "/name" part, using the suggestion when no name is set.
    /// </summary>
    public string ToTokenWithFallbackName() =>
        ToTokenSansComment() + (Comment ?? GetNameSuggestion().ToKebabForNonAlphaNumeric()).Prepend("/");
    public string ToTokenSansComment()
    {
        // Codes are sorted within each side so equal builds give equal tokens; all five sections
        // are always joined by 'x', so empty sides leave adjacent separators.
        var body = string.Join("x", new[] {
            string.Concat(CardLayout[Sides.Front].Select(o => o.Code).OrderBy(o => o)),
            string.Concat(CardLayout[Sides.Back].Select(o => o.Code).OrderBy(o => o)),
            string.Concat(CardLayout[Sides.Left].Select(o => o.Code).OrderBy(o => o)),
            string.Concat(CardLayout[Sides.Right].Select(o => o.Code).OrderBy(o => o)),
            string.Concat(CardLayout[Sides.None].Select(o => o.Code).OrderBy(o => o))
        });
        // The checksum covers only the body, the same span ParseTokenRegex checks.
        var crc8 = Crc8.ToCrc8(body);
        return $"tcwb{body}r{crc8:x2}z";
    }
    public string ToTokenFileNameSansExtension()
    {
        // Uses a "!" prefix when there is no name; otherwise the cleaned name and a dash come
        // before the token.
        return (Comment
            ?.RemoveAny(Path.GetInvalidFileNameChars()).Replace(' ', '-').Append("-")
            ?? "!") + ToTokenSansComment();
    }
    /// <summary>
    /// arranges the cards on the card binder page
    /// </summary>
    public BinderBuild ToBinderBuild()
    {
        var layout = new BinderBuild();
        // Turrets first, then sidearms, then upgrades, then higher build and crew costs, so these
        // cards get first pick of the slots.
        var priorityCards = CardLayout
        .SelectMany(o => o.Value.Select(oo => new
        {
            Side = o.Key,
            Card = oo
        }))
        .OrderByDescending(o => o.Card.IsTurret)
        .ThenByDescending(o => o.Card.Type == CarWars.Cards.CardType.Sidearm)
        .ThenByDescending(o => o.Card.Type == CarWars.Cards.CardType.Upgrade)
        .ThenByDescending(o => o.Card.BuildPointCost)
        .ThenByDescending(o => o.Card.CrewPointCost)
        .ToList();
        // Each slot, in Fill's order, takes the first remaining card on the slot's side that the
        // slot kind accepts; a slot with no match stays empty.
        foreach (var slot in BinderBuild.Fill)
        {
            var card = priorityCards
                .Indexed().FirstOrDefault(o => o.Value.Side == slot.Kind.Side && slot.Kind.IsValid(o.Value.Card));
            if (card.Value?.Card != null)
            {
                // Removing by index keeps a placed card from being reused by later slots.
                priorityCards.RemoveAt(card.Index);
                layout[slot.Position] = card.Value.Card.Id;
            }
        }
        // If any card is left without a slot, the whole layout is discarded and null is returned.
        if (priorityCards.Any())
            return null;
        return layout;
    }
}
