/*
 * Tracks the in-game condition of every card on one built car, grouped by side, and resolves
 * incoming damage against those cards. The constructor wraps each card in a CardStatus and adds
 * any crew durability bonus from the cards' damage rules to the unsided crew cards. It then
 * records the starting total durability. ApplyDamage spends damage one point at a time on the
 * toughest matching card on the hit side or unsided, redirecting each point to an active
 * replacement card when one exists. ApplyReplacementDamage hits only such replacement cards. Both
 * return the damage they could not place.
 */
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars;

public class CardState
{
	public GameSize Cost { get; }
	private ILookup<Sides, CardStatus> State { get; }
	public int TotalDurability { get; }

	public CardState(CarConstruction build)
	{
		Cost = build.GetCost();
		State = build.Sorted().ToLookup(o => o.Key, o => new CardStatus(o.Value));

		// Bonuses from all cards add up; e.g. two cards granting 1 each give every unsided crew
		// card +2.
		var extraCrewDurability = AllCards().Sum(o => o.Value.Card.GetRules(RoundSequence.TakingDamage, null).ExtraCrewDurability);
		if (extraCrewDurability > 0)
		{
			foreach (var crew in State[Sides.None].Where(o => o.Card.Type is CardType.Crew))
			{
				crew.ExtraDurability += extraCrewDurability;
			}
		}

		// This total is computed after the crew bonus, so bonus points count toward it; it is the
		// denominator for RemainingDurability.
		TotalDurability = AllCards()
			.Sum(o => o.Value.RemainingDurability ?? 0);
	}

	public int TotalRemainingDurability => AllCards()
		.Sum(o => o.Value.RemainingDurability ?? 0);

	/// <summary>
	/// This is the fraction of starting durability left; e.g. 6 of 8 gives 0.75. Flipped cards
	/// count as 0, and the value is null when nothing had durability.
	/// </summary>
	public float? RemainingDurability => TotalDurability == 0 ? null : (float)TotalRemainingDurability / TotalDurability;

	/// <summary>
	/// Clearing Used lets Active return these cards again.
	/// </summary>
	public void ResetUsedStatus()
	{
		foreach (var side in PossibleSides)
		{
			foreach (var card in State[side].Where(o => o.Used))
			{
				card.Used = false;
			}
		}
	}

	/// <summary>
	/// Sorted by type, then costlier first, then subtyped before plain, then subtype, id and side,
	/// so the listing order is stable.
	/// </summary>
	public IEnumerable<KeyValuePair<Sides, CardStatus>> AllCards() => State.SelectMany(o => o.Select(oo => new { Side = o.Key, Status = oo }))
		.OrderBy(o => o.Status.Card.Type)
		.ThenByDescending(o => o.Status.Card.BuildPointCost)
		.ThenByDescending(o => o.Status.Card.Subtype.HasValue)
		.ThenBy(o => o.Status.Card.Subtype)
		.ThenBy(o => o.Status.Card.Id)
		.ThenBy(o => o.Side)
		.Select(o => KeyValuePair.Create(o.Side, o.Status));

	/// <summary>
	/// Yields only cards that are neither flipped nor used, walking sides in PossibleSides order.
	/// </summary>
	public IEnumerable<KeyValuePair<Sides, CardStatus>> Active()
	{
		foreach (var side in PossibleSides)
		{
			foreach (var c in State[side].Where(o => !o.Flipped && !o.Used))
			{
				yield return KeyValuePair.Create(side, c);
			}
		}
	}

	public int RemainingCrewHealth => RemainingDriverHealth + RemainingGunnerHealth;

	/// <summary>
	/// Flipped crew have null remaining durability and add 0 here.
	/// </summary>
	public int RemainingDriverHealth => State[Sides.None].Where(o => o.Card.Subtype is CardSubtype.Driver).Sum(o => o.RemainingDurability ?? 0);
	public int RemainingGunnerHealth => State[Sides.None].Where(o => o.Card.Subtype is CardSubtype.Gunner).Sum(o => o.RemainingDurability ?? 0);

	public bool IsDriverAlive => State[Sides.None].Where(o => o.Card.Subtype is CardSubtype.Driver).Any(o => !o.Flipped);
	public bool IsGunnerAlive => State[Sides.None].Where(o => o.Card.Subtype is CardSubtype.Gunner).Any(o => !o.Flipped);
	public bool IsAllCrewEliminated => !IsDriverAlive && !IsGunnerAlive;

	/// <summary>
	/// An unlisted target matches no card, so ApplyDamage finds no candidate and returns all the
	/// damage.
	/// </summary>
	private Predicate<Card> GetIsTargetFilter(InternalDamageTarget target) => target switch
	{
		InternalDamageTarget.Structure => o => o.Type == CardType.Structure,
		InternalDamageTarget.Accessory => o => o.Type == CardType.Accessory,
		InternalDamageTarget.Weapon => o => o.Type == CardType.Weapon,
		InternalDamageTarget.Crew => o => o.Type == CardType.Crew,
		InternalDamageTarget.Driver => o => o.Subtype == CardSubtype.Driver,
		InternalDamageTarget.Gunner => o => o.Subtype == CardSubtype.Gunner,
		_ => _ => false
	};

	private static IEnumerable<Sides> PossibleSides { get; } = [Sides.None, Sides.Front, Sides.Left, Sides.Back, Sides.Right];

	public int ApplyDamage(int roundIndex, InternalDamageTarget target, Sides side, int damage)
	{
		if (damage < 0) throw new ArgumentOutOfRangeException(nameof(damage));
		if (damage == 0) return 0;

		var isTarget = GetIsTargetFilter(target);

		// Each pass places one point, and damage counts down with it, so whatever is left after a
		// break is the unplaced amount.
		for (var n = damage; n > 0; n--)
		{
			// Among matching cards on the hit side or unsided with durability left, choose the one
			// with the most remaining. Ties favour the driver, then the cheaper card, then a
			// random key, then id.
			var candidate = State[side].Union(State[Sides.None])
				.Where(o => isTarget(o.Card))
				.Where(o => o.RemainingDurability > 0)
				.OrderByDescending(o => o.RemainingDurability!.Value)
				.ThenByDescending(o => o.Card.Subtype is CardSubtype.Driver)
				.ThenBy(o => o.Card.BuildPointCost ?? o.Card.CrewPointCost ?? 0)
				.ThenBy(_ => Static<Random>.Do(o => o.Next()))
				.ThenBy(o => o.Card.Id)
				.FirstOrDefault();

			if (candidate is null) break;

			// If an active card's rules replace damage for this target, it takes the point even
			// when it sits on another side; the chosen card is only the fallback.
			candidate = Active()
					.Select(o => o.Value)
					.Where(o => o.Card.GetRules(RoundSequence.TakingDamage, null).IsDamageReplacement(target))
					.OrderByDescending(o => o.RemainingDurability)
					.ThenBy(o => o.Card.Id)
					.FirstOrDefault()
				?? candidate;

			candidate.Damage += 1;
			// Reaching zero flips the card, which makes its remaining durability null and removes
			// it from later candidate lists.
			if (candidate.RemainingDurability!.Value == 0)
			{
				candidate.Flip(roundIndex);
			}

			damage--;
		}

		return damage;
	}

	public int ApplyReplacementDamage(int roundIndex, InternalDamageTarget target, Sides side, int damage)
	{
		if (damage < 0) throw new ArgumentOutOfRangeException(nameof(damage));
		if (damage == 0) return 0;

		for (var n = damage; n > 0; n--)
		{
			// Only active replacement cards with durability left take these points, the toughest
			// first, with ties broken by id.
			var candidate = Active()
				.Select(o => o.Value)
				.Where(o => o.RemainingDurability > 0)
				.Where(o => o.Card.GetRules(RoundSequence.TakingDamage, null).IsDamageReplacement(target))
				.OrderByDescending(o => o.RemainingDurability!.Value)
				.ThenBy(o => o.Card.Id)
				.FirstOrDefault();

			if (candidate is null) break;

			candidate.Damage += 1;
			if (candidate.RemainingDurability!.Value == 0)
			{
				candidate.Flip(roundIndex);
			}

			damage--;
		}

		return damage;
	}
}
