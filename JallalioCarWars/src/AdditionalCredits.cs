/*
 * Builds the credits screen as a lazy sequence of lines, and Text joins them into one value. Every
 * section repeats one pattern: a left-aligned header in a minimal line box, a blank line, a body
 * indented four spaces, then another blank line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio.CarWars;

public static class AdditionalCredits
{
	public static string Text =>
		Lines.Join();

	public static IEnumerable<string> Lines
	{
		get
		{
			// Padding each title to 21 characters gives every header box the same width.
			yield return Utility.WrapBorder("Additional Credits".PadRight(21),
				border: Border.MinimalLineBox,
				align: ContentAlign.Left);
			yield return "";
			// The credits body is indented but not wrapped, unlike the later bodies, which are
			// wrapped at 64 columns before indenting.
			yield return StringUtility.Indent(License.Credits, 4);
			yield return "";

			yield return Utility.WrapBorder("Dice Images".PadRight(21),
				border: Border.MinimalLineBox,
				align: ContentAlign.Left);
			yield return "";
			yield return StringUtility.Indent(StringUtility.Wrap(License.DiceImages, 64), 4);
			yield return "";

			yield return Utility.WrapBorder("Tech Levels".PadRight(21),
				border: Border.MinimalLineBox,
				align: ContentAlign.Left);
			yield return "";
			yield return StringUtility.Indent(StringUtility.Wrap(License.EquipmentTechLevels, 64), 4);
			yield return "";

			yield return Utility.WrapBorder("Background".PadRight(21),
				border: Border.MinimalLineBox,
				align: ContentAlign.Left);
			yield return "";
			yield return StringUtility.Indent(StringUtility.Wrap(License.Background, 64), 4);
			yield return "";

			yield return Utility.WrapBorder("Status".PadRight(21),
				border: Border.MinimalLineBox,
				align: ContentAlign.Left);
			yield return "";
			yield return StringUtility.Indent(StringUtility.Wrap(License.Status, 64), 4);
			yield return "";

			yield return Utility.WrapBorder("Environment".PadRight(21),
				border: Border.MinimalLineBox,
				align: ContentAlign.Left);
			yield return "";

			// The user-agent comment loses its surrounding parentheses and is split at each "; "
			// into separate entries. A label chosen by the redaction setting goes first, and the
			// block is framed with no border.
			var env = Utility.WrapBorder(UserAgent.Comment.Trim('(', ')').Split("; ")
					.Prepend(RedactedUtility.IfRedacted("FOR INTERNAL USE ONLY", "REDACTED content"))
					.Join(),
				border: Border.None,
				align: ContentAlign.Left);

			yield return StringUtility.Indent(env, 4);
			yield return "";
		}
	}
}
