/*
 * Renders a card as text lines exactly CardWidth wide. ToTextCardContent gathers header, body and
 * footer lines from local iterators. Body text and the extra header and footer rows appear only
 * with detail, and in that mode blank rows split above and below the body push the card toward
 * CardHeight. A card whose Id is None gets the license back instead.
 */
using System.Diagnostics.CodeAnalysis;
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards;

partial class Card {
	private const int CardWidth = 25;
	/// <summary>
	/// Target row count for detail cards only; content longer than this gets no blank padding and
	/// the result simply runs taller.
	/// </summary>
	private const int CardHeight = 20;
	
	/// <summary>
	/// Each key is replaced wherever it occurs in a name, e.g. "Standard Recoilless Rifle" becomes
	/// "Std. Recoilless Rifle".
	/// </summary>
	private static IReadOnlyDictionary<string, string> Abbreviations { get; } = new Dictionary<string, string> {
		{ "Standard Recoilless", "Std. Recoilless" },
	};
	
	private static string UnknownCardCode { get; } = new string('_', 4);
	
	public static Card Unknown { get; } = new UnknownCard();
	
	/// <summary>
	/// The card back is the 25 by 20 License.AsciiCard; without detail only its four title rows,
	/// the height of a header card.
	/// </summary>
	public static string ToTextBack(bool detail) => detail ? License.AsciiCard : License.AsciiCard.SplitSingleLineBreak()[5..9].Join();
	
	private static string? Abbreviate(string? value) {
		if (value is not null) {
			foreach (var item in Abbreviations) {
				value = value.Replace(item.Key, item.Value);
			}
		}
		
		return value;
	}
	
	private string ToTextCardContent(bool detail, TechDisplay tech, bool code) {
		if (Id == Id<Card>.None) {
			return ToTextBack(detail);
		}
		
		IEnumerable<string> GetBodyText() {
			if (detail) {
				if (FreeAdditional > 0) {
					// Body lines wrap at CardWidth - 2 = 23 columns; each block (free-copy note,
					// caveat, then each body paragraph) is followed by one blank line.
					foreach (var item in StringUtility.WrapLines(Text.AdditionalEquip, CardWidth - 2)) {
						yield return item;
					}
					
					yield return string.Empty;
				}
				
				if (CaveatText is not null) {
					foreach (var item in StringUtility.WrapLines(CaveatText, CardWidth - 2)) {
						yield return item;
					}
					
					yield return string.Empty;
				}
				
				if (BodyText is not null) {
					foreach (var text in BodyText) {
						foreach (var item in StringUtility.WrapLines(text, CardWidth - 2)) {
							yield return item;
						}
						
						yield return string.Empty;
					}
				}
			}
		}
		
		[SuppressMessage("Style", "IDE0057", Justification = "Stylistic preference.")]
		IEnumerable<string> LinesHeader() {
			var surname = Surname?.X(_ => Abbreviate(Name).ToUpperTitle());
			
			var cost = CostString;
			var name = Abbreviate(Surname) ?? Abbreviate(Name).ToUpperTitle();
			
			// With a build point cost the name is left-aligned and the cost right-aligned, so a
			// 3-character cost leaves 22 columns for the name; otherwise the layout is mirrored,
			// type rule included.
			if (BuildPointCost.HasValue) {
				yield return $"{name.PadRight(CardWidth - cost.Length)}{cost}";
				yield return $"{surname, -CardWidth}";
				{
					var value = TypeString?.NullIfWhitespace()?.Append(" ") ?? string.Empty;
					
					yield return value.PadRight(CardWidth, '─');
				}
			} else {
				yield return $"{cost}{name.PadLeft(CardWidth - cost.Length)}";
				yield return $"{surname, CardWidth}";
				{
					var value = TypeString?.NullIfWhitespace()?.Prepend(" ") ?? string.Empty;
					
					yield return value.PadLeft(CardWidth, '─');
				}
			}
			
			if (detail) {
				yield return string.Empty;
				
				if (GetTextCardAttack(false) is {} att) {
					yield return $"{att, -CardWidth}";
					yield return string.Empty;
				}
			}
		}
		
		[SuppressMessage("Style", "IDE0053", Justification = "Stylistic preference.")]
		IEnumerable<string> LinesFooter() {
			var restrictions = Restrictions?.Select(o => EnumUtility.ToDisplayValue(o).ToUpperInvariant()).ToArray() ?? [];
			
			string? tl = null;
			
			// Tech is shown only for a defined TechLevel other than TL0: Basic uses its key form,
			// Detail the enum name plus single-bit capability keys in parentheses. The text is
			// also kept in tl for the compact footer.
			if (tech != TechDisplay.None && Enum.IsDefined(TechLevel) && TechLevel != TechLevel.TL0) {
				switch (tech) {
					case TechDisplay.Basic: {
						if (EnumUtility.ToKeyValue(TechLevel) is { } techLevelBasic) {
							tl = techLevelBasic;
							restrictions = restrictions.Append(techLevelBasic).ToArray();
						}
						
						break;
					}
					case TechDisplay.Detail: {
						var techLevel = TechLevel.ToString();
						
						if (TechCapabilities != default) {
							var capabilities = string.Concat(Enum.GetValues<TechCapabilities>().Where(o => EnumUtility.IsSingleBit((short)o) && TechCapabilities.HasFlag(o)).Select(EnumUtility.ToKeyValue).WhereNotNull());
							
							techLevel = $"{techLevel} ({capabilities})";
						}
						
						tl = techLevel;
						restrictions = restrictions.Append(techLevel).ToArray();
						
						break;
					}
				}
			}
			
			if (code) {
				restrictions = restrictions.Append($"[{Code}]").ToArray();
			}
			
			if (detail) {
				// Each restriction entry gets its own row except the last, which shares the final
				// row with the set name, and, when Durability is set, the one before it, which
				// shares a row with the durability.
				foreach (var item in ArrayUtility.Slice(restrictions, 0, Durability.HasValue ? -2 : -1, 1)) {
					yield return $"{item, -CardWidth}";
				}
				
				if (Durability.HasValue) {
					var rest = ArrayUtility.Slice(restrictions, -2, null, 1).FirstOrDefault();
					
					yield return rest + Durability.ToString().Wrap('<').PadLeft(CardWidth - (rest?.Length ?? 0));
				}
				
				{
					var rest = ArrayUtility.Slice(restrictions, -1, null, 1).FirstOrDefault();
					
					yield return rest + SetString?.PadLeft(CardWidth - (rest?.Length ?? 0));
				}
			} else {
				{
					string? rest;
					// The compact footer has one row: the code wins when requested, no tech
					// display gives an empty prefix, otherwise the tech text if one was shown.
					switch(tech, code) {
						case (_, true):
							rest = $"[{Code}]";
							break;
						
						case (<= TechDisplay.None, _):
							rest = "";
							break;
						
						default:
							rest = tl ?? "";
							break;
					}
					
					yield return rest + SetString?.PadLeft(CardWidth - rest.Length);
				}
			}
		}
		
		var bodyText = GetBodyText().ToArray();
		var linesHeader = LinesHeader().ToArray();
		var linesFooter = LinesFooter().ToArray();
		
		var length = bodyText.Length + linesHeader.Length + linesFooter.Length;
		
		// For example, 12 lines give top (20 - 12) / 2 = 4 and end 4; 13 lines give top 3 and end
		// 4; over 20 give 0.
		var top = detail ? Math.Max(0, (CardHeight - length) / 2) : 0;
		var end = detail ? Math.Max(0, CardHeight - length - top) : 0;
		
		var buffer = linesHeader
			.Concat(Enumerable.Repeat(string.Empty, top))
			.Concat(bodyText)
			.Concat(Enumerable.Repeat(string.Empty, end))
			.Concat(linesFooter);
		
		// Every line is padded then cut to exactly CardWidth characters, so overlong names or
		// footers are truncated.
		return string.Join(Environment.NewLine, buffer.Select(line => line.Pad(CardWidth)[..CardWidth]));
	}
}
