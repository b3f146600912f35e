/*
 * Defines what a car slot accepts: a list of allowed card kinds, the side the slot faces, and
 * whether turret cards fit. IsValid first rejects cards whose side restrictions clash with the
 * slot's side. It then rejects turrets on sided slots. Finally it either returns the turret flag
 * or matches the card against the allowed kinds. The ready-made slot kinds share static allowed
 * lists, and Opposite maps each sided mount to its mirror.
 */
using Jallalio.CarWars.Cards;

namespace Jallalio.CarWars;

public struct CardSlotKind
{
	public IReadOnlyList<CardKind>? Allowed { get; init; }
	public Sides Side { get; init; }
	public bool IsTurretAllowed { get; init; }

	/// <summary>
	/// Restriction checks come before the turret and kind checks, so a restricted card is refused
	/// even when its kind is allowed.
	/// </summary>
	public bool IsValid(Card card)
	{
		if (card.Restrictions is not null)
		{
			if (Side is not Sides.Front)
			{
				if (card.Restrictions.Any(o => o is Restriction.FrontOnly))
				{
					return false;
				}
			}

			if (Side is not Sides.Back)
			{
				if (card.Restrictions.Any(o => o is Restriction.BackOnly))
				{
					return false;
				}
			}

			// A FrontOrBackOnly card is refused on left, right and unsided slots.
			if (Side is not (Sides.Front or Sides.Back))
			{
				if (card.Restrictions.Any(o => o is Restriction.FrontOrBackOnly))
				{
					return false;
				}
			}

			// Drop cards fit only left, right or back slots; for example, FrontMount or Utility
			// returns false here.
			if (Side is not (Sides.Left or Sides.Right or Sides.Back))
			{
				if (card.Restrictions.Any(o => o is Restriction.Drop))
				{
					return false;
				}
			}
		}

		// Turrets fit only unsided slots, and there only when IsTurretAllowed is set; the Allowed
		// list is never consulted for them.
		if (Side is not Sides.None && card.IsTurret) return false;

		if (card.IsTurret) return IsTurretAllowed;
		// Every predefined slot kind below sets Allowed.
		return Allowed!.Any(oo => oo.IsMatch(card));
	}

	/// <summary>
	/// These lists are shared by several slot kinds, so they are read-only lists built once.
	/// </summary>
	private static IReadOnlyList<CardKind> CenterCarAllowed = [new CardKind {Type = CardType.Upgrade}];
	private static IReadOnlyList<CardKind> CrewAllowed = [new CardKind {Type = CardType.Sidearm}, new CardKind {Type = CardType.Gear}];
	private static IReadOnlyList<CardKind> UtilityAllowed = [new CardKind {Type = CardType.Upgrade}, new CardKind {Type = CardType.Gear}];
	private static IReadOnlyList<CardKind> MountAllowed = [new CardKind {Type = CardType.Weapon}, new CardKind {Type = CardType.Accessory}, new CardKind {Type = CardType.Structure}];
	private static IReadOnlyList<CardKind> NonMountAllowed = [new CardKind {Type = CardType.Upgrade}, new CardKind {Type = CardType.Sidearm}, new CardKind {Type = CardType.Gear}, new CardKind {Type = CardType.Crew}, new CardKind {Type = CardType.Skill}];

	/// <summary>
	/// Driver and Gunner slots accept only Crew cards of that exact subtype.
	/// </summary>
	public static CardSlotKind Driver { get; } = new () {Allowed = [new CardKind { Type = CardType.Crew, Subtype = CardSubtype.Driver }], Side = Sides.None };
	public static CardSlotKind Gunner { get; } = new () {Allowed = [new CardKind { Type = CardType.Crew, Subtype = CardSubtype.Gunner }], Side = Sides.None };
	public static CardSlotKind NonMount { get; } = new () {Allowed = NonMountAllowed, Side = Sides.None, IsTurretAllowed = true};
	public static CardSlotKind CenterCar { get; } = new () { Allowed = CenterCarAllowed, Side = Sides.None, IsTurretAllowed = true };
	public static CardSlotKind CrewOrTurret { get; } = new () {Allowed = CrewAllowed, Side = Sides.None, IsTurretAllowed = true};
	public static CardSlotKind Crew { get; } = new () {Allowed = CrewAllowed, Side = Sides.None};
	public static CardSlotKind FrontMount { get; } = new () { Allowed = MountAllowed, Side = Sides.Front };
	public static CardSlotKind BackMount { get; } = new () { Allowed = MountAllowed, Side = Sides.Back};
	public static CardSlotKind LeftMount { get; } = new () { Allowed = MountAllowed, Side = Sides.Left};
	public static CardSlotKind RightMount { get; } = new () { Allowed = MountAllowed, Side = Sides.Right};
	public static CardSlotKind Utility { get; } = new () { Allowed = UtilityAllowed, Side = Sides.None};

	/// <summary>
	/// Sided mounts swap to the mount on the other side, e.g. LeftMount gives RightMount; unsided
	/// slots map to themselves.
	/// </summary>
	public CardSlotKind Opposite => Side switch
	{
		Sides.Front => BackMount,
		Sides.Back => FrontMount,
		Sides.Left => RightMount,
		Sides.Right => LeftMount,
		_ => this
	};

	public override string ToString()
	{
		return string.Join(" | ", Allowed!) ?? "";
	}
}
