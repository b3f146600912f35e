/*
 * Base class for cards: its constructor reads attributes from the concrete subclass by reflection
 * to fill the init-only properties, so a card is declared by its attributes, namespace and class
 * name. Subclasses add behavior by overriding GetRules and GetTextCardAttack. List instantiates
 * the exported, concrete, parameterless Card subclasses under the Cards namespace, and
 * GetPhaseRules gathers the non-empty rules for each round phase. The remaining members format
 * names, types and costs for display, Markdown and search.
 */
using System.Diagnostics.CodeAnalysis;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Cards;

public abstract partial class Card : IId<Card> {
	/// <summary>
	/// Key handed to Obscure when a phase rule result is redacted in GetPhaseRules.
	/// </summary>
	public const string Motto = "THERIGHTOFWAYGOESTOTHEBIGGESTGUNS";
	
	// *** Constants. ***
	
	private const int ByteLengthMD5 = 2;
	
	private const string CardUri = "https://cw.cards.example/cards/{id|code}";
	private const string BuildUri = "https://cw.cards.example/builds/{tcwb}/{name}";
	
	// *** Properties. ***
	
	public Id<Card> Id { get; private init; }
	public string Code { get; private init; }
	
	public string Name { get; protected init; }
	public string Surname { get; protected init; }
	
	public CardType Type { get; protected init; }
	public CardSubtype? Subtype { get; protected init; }
	
	public CardSet Set { get; protected init; }
	
	public int NumberPerColor { get; protected init; }
	
	/// <summary>
	/// Subtype color takes precedence over type color; the part after '#' is kept, and "444" is
	/// used when neither has a color.
	/// </summary>
	public string HexColor => (Subtype?.ToColorValue() ?? Type.ToColorValue())?.SubstringAfter('#') ?? "444";
	
	public int? BuildPointCost { get; protected init; }
	public int FreeAdditional { get; protected init; }
	
	public int? CrewPointCost { get; protected init; }
	
	public int? Durability { get; protected init; }
	
	public TechLevel TechLevel { get; protected init; }
	
	public TechCapabilities TechCapabilities { get; protected init; }
	
	public string[]? BodyText { get; protected init; }
	
	public Restriction[]? Restrictions { get; protected init; }
	
	public bool IsExclusive => Restrictions is {} r && r.Contains(Restriction.Exclusive);
	
	public string? CaveatText { get; protected init; }
	
	public bool IsTurret { get; protected init; }
	
	public bool HasIncompleteSimRule { get; protected init; }
	
	/// <summary>
	/// Exact equality against a whole BodyText entry, not a substring search.
	/// </summary>
	public bool IsTwoWrenchResultOneDamage => BodyText is not null && BodyText.Contains(Text.TwoWrenchDamage);
	public bool IsReRollTwoAttack => BodyText is not null && BodyText.Contains(Text.ReRollTwoDice);
	
	// *** Init. ***
	
	protected Card() {
		// GetType returns the concrete subclass, so every attribute below is read from the card
		// class itself.
		var type = this.GetType();
		
		// Id.
		Id = Jallalio.Id.RelativeNamespace<Card>(type);
		
		// Code.
		Code = Id.ToMD5(ByteLengthMD5) ?? UnknownCardCode;
		
		// Names.
		var name = GetName(type) ?? type.Name;
		
		// A name "A / B" gives Surname "A" and Name "B"; without the separator Name is the whole
		// string.
		Surname = name.SubstringBefore(" / ");
		Name = name.SubstringAfter(" / ", name);
		
		// Type.
		var cardAttribute = type.GetAttribute<CardAttribute>();
		
		Type = cardAttribute?.Type ?? default;
		Subtype = cardAttribute?.Subtype;
		
		// Tech level.
		TechLevel = type.GetAttribute<TechLevelAttribute>()?.Value ?? TechLevel.TL0;
		
		// Build.
		TechCapabilities = type.GetAttributes<TechCapabilityAttribute>()!
			.Select(o => o.Value)
			.DefaultIfEmpty()
			.Aggregate((a, b) => a | b);
		
		var buildAttribute = type.GetAttribute<BuildPointAttribute>();
		
		BuildPointCost = buildAttribute?.Value;
		FreeAdditional = buildAttribute?.FreeAdditional ?? 0;
		
		CrewPointCost = type.GetAttribute<CrewPointAttribute>()?.Value;
		
		// Specification.
		CaveatText = type.GetAttribute<CaveatAttribute>()?.Value;
		BodyText = type.GetAttributes<TextAttribute>()?.Select(o => o.Value).ToArray();
		
		IsTurret = type.GetAttribute<ExclusiveAttribute>()?.Value is Exclusive.Turret;
		
		Restrictions = type.GetAttributes<RestrictionAttribute>()?.Select(o => o.Value).ToArray();
		
		Durability = type.GetAttribute<DurabilityAttribute>()?.Value;
		
		// Set.
		NumberPerColor = type.GetAttribute<NumberPerColorAttribute>()?.Value ?? 1;
		
		// The set comes from the last namespace segment when it parses as a CardSet name,
		// otherwise the default set.
		Set = Enum.TryParse<CardSet>(type.Namespace!.SubstringAfterLast(".")!, out var @set)
			? @set
			: default;
		
		HasIncompleteSimRule = type.GetAttribute<IncompleteRulesAttribute>() is not null;
	}
	
	private static string? GetName(Type type) => type.ToName() ?? type.ToDisplayValue(type.Name.ToWords().LowerNonCapitalizedWords());
	
	[RequiresUnreferencedCode("Calls System.Reflection.Assembly.ExportedTypes.get")]
	internal static IEnumerable<Card> List() {
		var ns = typeof(Card).Namespace ?? string.Empty;
		
		// Types without a public parameterless constructor produce null and are skipped below;
		// each enumeration constructs fresh instances.
		var cards = typeof(Card).Assembly.ExportedTypes
			.Where(o => !o.IsAbstract)
			.Where(o => o.IsSubclassOf(typeof(Card)))
			.Where(o => (o.Namespace ?? string.Empty).StartsWith(ns))
			.Select(o => o.GetConstructor(System.Type.EmptyTypes)?.Invoke(null) as Card);
		
		foreach (var c in cards) {
			if (c is not null) {
				yield return c;
			}
		}
	}
	
	protected virtual string? GetTextCardAttack(bool stats) => default;
	
	public string? WeaponDamageStats => GetTextCardAttack(true);
	
	/// <summary>
	/// The base ignores the actor and defers to the phase-only overload, which returns
	/// RuleResult.None unless overridden.
	/// </summary>
	public virtual RuleResult GetRules(RoundSequence phase, Actor<Car>? actor = null) => GetRules(phase);
	
	protected virtual RuleResult GetRules(RoundSequence phase) => RuleResult.None;
	
	/// <summary>
	/// Every RoundSequence value is queried; redacted results are rebuilt with each text line
	/// obscured by Motto and ransom-note cased, and phases with no rules are dropped.
	/// </summary>
	public IReadOnlyDictionary<RoundSequence, RuleResult> GetPhaseRules()
		=> Enum.GetValues<RoundSequence>()
			.Select(o => new { Phase = o, Rules = GetRules(o).IfRedacted(oo => new RuleResult { Text = oo.Text.Select(ooo => ooo.Obscure(Motto).ToRansomNoteCase()).ToArray() }) })
			.Where(o => o.Rules.Any())
			.ToDictionary(o => o.Phase, o => o.Rules);
	
	// *** Text. ***
	
	public string MountedNameMarkdown(Sides side) => (side.NullIfDefault()?.ToNameValue().ToLowerInvariant().Append("-mounted ") ?? "") + "**" + NameString.EscapeMarkdown() + "**";
	
	public string NameMarkdown => "**" + NameString.EscapeMarkdown() + "** " + SimpleTypeString.EscapeMarkdown();
	
	public string NameString => Surname?.Append(" ") + Name;
	public string SetString => Set.ToDisplayValue();
	
	public string NameTitleString => Surname?.Append(" ") + Name.ToUpperTitle();
	public string UpperNameInTitle => Name.ToUpperTitle();
	
	public string TypeString => Type.ToDisplayValue() + Subtype?.ToDisplayValue()?.Prepend("-");
	
	/// <summary>
	/// For Crew cards the type word and its joining space are omitted, leaving only the lowercased
	/// subtype.
	/// </summary>
	public string SimpleTypeString => Subtype?.ToDisplayValue()?.Append(" ".NullIf(_ => Type == CardType.Crew)).ToLowerInvariant() + Type.NullIfValue(o => o == CardType.Crew)?.ToDisplayValue().ToLowerInvariant();
	
	/// <summary>
	/// Null or negative values give an empty string; with asterik set, 3 becomes "*3" before
	/// wrapping.
	/// </summary>
	private string GetEnclosedNumber(int? value, bool asterik = false) => value?.NullIfValue(o => o < 0)?.ToString().Prepend(asterik ? "*" : "").Wrap('(') ?? "";
	
	/// <summary>
	/// The " / " separator appears only when both costs are present and non-negative, since lifted
	/// comparisons with null are false.
	/// </summary>
	public string CostString => GetEnclosedNumber(CrewPointCost) + (CrewPointCost >= 0 && BuildPointCost >= 0 ? " / " : null) + GetEnclosedNumber(BuildPointCost, FreeAdditional > 0);
	
	public IEnumerable<string> TextSearchComparisons() {
		yield return Id.Value;
		yield return NameString;
		yield return SetString;
		yield return TypeString;
		yield return CostString;
	}
	
	public override string ToString() => $"\"{NameString}\"" + TypeString?.NullIfWhitespace()?.Wrap("(").Prepend(" ") + SetString?.Wrap('[').Prepend(" ");
	
	public string ToTextCard(bool detail = false, TechDisplay tech = TechDisplay.None, bool code = false) => Id == default ? ToTextBack(detail) : ToTextCardContent(detail, tech, code);
}
