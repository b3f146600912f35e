/*
 * Label strings used in card text. Most are names wrapped in underscores, alongside upper-case
 * weapon subtype words and parenthesized terrain levels.
 */
namespace Jallalio.CarWars
{
	public static class Label
	{
		/// <summary>
		/// Card labels use the underscore form, such as "_Oil_".
		/// </summary>
		public static class Card
		{
			public const string Smoke = "_Smoke_";
			public const string Oil = "_Oil_";
			public const string Spikes = "_Spikes_";
			public const string Foam = "_Foam_";
			public const string Paint = "_Paint_";
		}

		/// <summary>
		/// The subtype labels are bare upper-case words, as in "SHOCK weapon" in the EM /
		/// Distortion Field text. Only HandCannon is wrapped in underscores.
		/// </summary>
		public static class Weapon
		{
			public const string HandCannon = "_Hand Cannon_";
			public const string SubtypeSlug = "SLUG";
			public const string SubtypeShred = "SHRED";
			public const string SubtypeFire = "FIRE";
			public const string SubtypeShock = "SHOCK";
			public const string SubtypeLaser = "LASER";
			public const string SubtypeBlast = "BLAST";
			public const string SubtypeSonic = "SONIC";
		}

		/// <summary>
		/// Step labels match the step names written in card text, such as "_Take Control_" in the
		/// Amateur driver card.
		/// </summary>
		public static class Step
		{
			public const string TakeControl = "_Take Control_";
			public const string ManageFires = "_Manage Fires_";
			public const string AdjustSpeed = "_Adjust Speed_";
			public const string EndOfRound = "_End of Round_";
			public const string CheckSpeed = "_Check Speed_";
		}

		/// <summary>
		/// Terrain levels run from 0 to 3 and use parentheses instead of underscores.
		/// </summary>
		public static class Terrain
		{
			public const string Level0 = "(0)";
			public const string Level1 = "(1)";
			public const string Level2 = "(2)";
			public const string Level3 = "(3)";
		}

		/// <summary>
		/// Token labels use the same underscore form as the Card labels.
		/// </summary>
		public static class Token
		{
			public const string ConcussionMine = "_Concussion Mine_";
			public const string FireMine = "_Fire Mine_";
			public const string Slab = "_Slab_";
		}
	}
}
