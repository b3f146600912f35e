/*
 * String constants for game icons: plain symbols, bracketed token markers, damage markers and die
 * result markers used in card text.
 */
namespace Jallalio.CarWars
{
	public static class Icon
	{
		public const string Hit = "*";
		public const string SkidShield = "$";
		public const string Wrench = "X";

		public static class Token
		{
			public const string Control = "[#]";
			public const string Ace = "[A]";
			public const string Damage = "[!]";
		}

		/// <summary>
		/// Damage.Basic and Result.Hit are both "[*]", so a basic damage marker and a hit look the
		/// same in text.
		/// </summary>
		public static class Damage
		{
			public const string BasicMarkdown = "![D]";
			public const string Basic = "[*]";
			public const string Tire = "[T]";
			public const string Fire = "[&]";
			public const string Explosion = "[@]";
			public const string Paint = "[P]";

			/// <summary>
			/// NerdFont holds one glyph string for each of the five damage kinds above.
			/// </summary>
			public static class NerdFont
			{
				public const string Basic = "\uDB81\uDCCE";
				public const string Tire = "\uDB83\uDC4D";
				public const string Fire = "\uDB80\uDE38";
				public const string Explosion = "\uDB80\uDC4C";
				public const string Paint = "\uEB2A";
			}
		}

		/// <summary>
		/// Result markers wrap the plain symbols in brackets. For example, Hit "*" becomes "[*]".
		/// </summary>
		public static class Result
		{
			public const string Hit = "[*]";
			public const string SkidShield = "[$]";
			public const string Wrench = "[X]";
		}
	}
}
