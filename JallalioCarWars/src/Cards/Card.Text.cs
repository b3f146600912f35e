/*
 * Holds the fixed rule sentences that card classes and the text renderer share, grouped by card
 * kind, with bracketed tokens kept verbatim. Two of them are compared for exact equality against a
 * card's BodyText entries to set flags on Card, so their wording matters beyond display.
 */
namespace Jallalio.CarWars.Cards;

partial class Card {
	public static class Text {
		// Weapon.
		public const string DoesNotAffectSidearms = "This does not affect sidearms.";
		
		/// <summary>
		/// The free-copy line printed in detailed cards.
		/// </summary>
		public const string AdditionalEquip = "*Take and equip a second copy of this for free.";
		public const string Turret = "Place in your crew area. This is considered equipped to all firing arcs.";
		/// <summary>
		/// IsReRollTwoAttack is true only when a BodyText entry equals this string exactly, so an
		/// edit here must match the text given to card attributes or the flag turns false.
		/// </summary>
		public const string ReRollTwoDice = "When attacking with this weapon, you may re-roll 2 dice.";
		public const string AceForReRollDie = "You may pay [A] to re-roll dice when attacking with this. Re-roll 1 die for each [A] spent.";
		public const string TwoFewerRangeReRolls = "The defender gets 2 fewer range re-rolls when you attack with this weapon.";
		
		/// <summary>
		/// Same exact-match rule as ReRollTwoDice: IsTwoWrenchResultOneDamage looks for this whole
		/// string in BodyText.
		/// </summary>
		public const string TwoWrenchDamage = "If you roll 2 [X], this takes 1 [!] after the attack is resolved.";
		
		/// <summary>
		/// Each tire count is its own const, which keeps it a compile-time value that attribute
		/// arguments accept.
		/// </summary>
		public const string AddOneTireDamage = "When attacking with this, add 1 [T] tires.";
		public const string AddTwoTireDamage = "When attacking with this, add 2 [T] tires.";
		
		public const string DefenderMustPayOneAceForReRoll = "When attacking with this weapon, each time the defender pays 1 or more [A] for a defense re-roll, they must pay 1 additional [A].";
		
		public const string AddOneFireDamage = "When attacking with this, add 1 [&].";
		
		public const string DamagePowerPlant = "When attacking with this weapon, the first item on all damage cards is: POWER PLANT (limit 1)";
		public const string DamageTiresWhenWrench = "When attacking with this weapon and a [X] is rolled, the first item on all damage cards is: TIRES (limit 1)";
		
		public const string TargetArmorYellowAttack = "If your target has at least 1 armor point remaining on the targeted side, add [1dY] to your attack roll.";
		
		// Countermeasure.
		public const string WrenchOverloadOrBasic = "[X] = Targeted opponent must place one Overload card in their crew area if they do not currently have one. Otherwise, [X] = [*].";
		
		// Equipment, restrictions.
		public const string Unique = "[You may not equip more than one copy of this card.]";
		
		// Special attack, countermeasure.
		public const string WrenchBasic = "[X] = [*]";
		public const string WrenchTire = "[X] = 1[T] tires";
		public const string WrenchBlast = "[X] = [@]";
		public const string WrenchFire = "[X] = [&]";
		public const string WrenchPaint = "[X] = [P]";
		
		// Misc.
		public const string AdvancedManeuveringRules = "[Only use when playing with Advanced Maneuvering Rules]";
	}
}
