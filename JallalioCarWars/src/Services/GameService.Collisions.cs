/*
 * Turns contacts found by the Box2D world into game effects for cars and walls: lost control
 * tokens, a collision damage roll, optional shield defense, then damage that runs through
 * replacement cards, dashboard effects, armor and internal damage cards. ProcessCollision decides
 * which bodies take damage and in what order, and checks IsGameOver between resolutions.
 * ResolveCollisionDamage confirms the touch through the car's skin fixture and picks the struck
 * side. ApplyAttackResult turns icon overflow into extra basic damage for ApplyDamage. Statistics
 * build up per car and side in Game.Records. WaitUntilStable steps the world until its moving
 * state settles.
 */
using Box2DSharp.Collision;
using Box2DSharp.Collision.Shapes;
using Box2DSharp.Dynamics;
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Rules;
using Jallalio.CarWars.Simulation;

namespace Jallalio.CarWars.Services
{
	public partial class GameService : Service, IDisposable
	{
		/// <summary>
		/// Returns true when the source car's skin touches other, even if nothing is applied
		/// because the car is dead. Returns false when they are not touching, so a caller can try a
		/// different fixture.
		/// </summary>
		private bool ResolveCollisionDamage(Actor<Car> source, Fixture other, AttackResult damage)
		{
			var skin = Box2DUtility.Skin(source.Body);
			if (skin is not null && Box2DUtility.Contact(skin, other) is not null)
			{
				var car = source.Object;
				if (!car.IsAlive)
				{
					// A dead car still counts as handled, so the caller does not retry the hit
					// against another fixture.
					return true;
				}
				var edge = -1;
				// FindMaxSeparation reports the index of the skin polygon edge facing other, and
				// CollisionCarSidesByEdgeIndex maps that index to a car side. Both casts throw if
				// either shape is not a PolygonShape.
				CollisionUtils.FindMaxSeparation(out edge, (PolygonShape)skin.Shape, skin.Body.GetTransform(), (PolygonShape)other.Shape!, other.Body.GetTransform());
				var hitSide = CollisionCarSidesByEdgeIndex[edge];
				if (damage.AnyDefendable())
				{
					// Collects active cards whose MovementDrive rules grant collision shield dice.
					// They are ordered by card id so the log order and the combined roll are
					// repeatable.
					var rules = car.State.Active()
						.Select(o => new { CardStatus = o.Value, Rules = o.Value.Card.GetRules(RoundSequence.MovementDrive, null) })
						.Select(o => new { o.CardStatus, ShieldDice = o.Rules.CollisionShieldDefenseDice })
						.Where(o => o.ShieldDice.Any())
						.OrderBy(o => o.CardStatus.Card.Id);
					var totalRoll = RollRequest.None;
					foreach (var rule in rules)
					{
						Log.Line(() => $"- {car.Markdown} uses {rule.CardStatus.Card.NameMarkdown} for {rule.ShieldDice.ToMarkdownString()}.");
						// All shield dice are summed into one roll rather than rolled card by
						// card.
						totalRoll += rule.ShieldDice;
					}
					if (totalRoll.Any())
					{
						var defenseRollResult = Roller.Roll(totalRoll);
						var defenseRollResultSet = ToDefendingResultOrder(totalRoll.ToIndexedResult(defenseRollResult.DiceSet));
						using (Log.Indent)
						{
							DisplayRollResult(defenseRollResult, defenseRollResultSet);
						}
						if (defenseRollResult.IconCount.SkidShield > 0)
						{
							Log.Line(() => $"- Damage reduced for {defenseRollResult.IconCount.SkidShield} ![$].");
							// Each skid-shield icon rolled lowers the incoming damage through
							// Negate.
							damage = damage.Negate(defenseRollResult.IconCount.SkidShield);
						}
					}

				}
				// The statistics below record the damage left after shields, not the amount
				// rolled.
				ApplyAttackResult(car, hitSide, damage);
				Game.Records.GetOrAdd(car).Side.GetOrAdd(hitSide).Collisions++;
				Game.Records.GetOrAdd(car).Side.GetOrAdd(hitSide).CollisionDamage += damage.Sum();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Applies tire and fire icons to replacement cards first and then to the dashboard. Blast
		/// and paint icons go straight to the dashboard. Whatever an effect cannot resolve becomes
		/// extra basic damage on the same side. For example, 3 tire hits where cards absorb 1 and
		/// the dashboard takes 1 leave 1 unresolved, so ApplyDamage receives BasicCount + 1.
		/// </summary>
		private void ApplyAttackResult(Car car, Sides affectedSide, AttackResult attack)
		{
			var extraHit = 0;
			if (attack.TireCount > 0)
			{
				var unreplaced = car.State.ApplyReplacementDamage(Game.Rounds.Count, InternalDamageTarget.Tires, affectedSide, attack.TireCount);
				if (unreplaced < attack.TireCount)
				{
					Log.Line(() => $"- Applied {attack.TireCount - unreplaced} ![T] to cards first.");
				}
				var unresolved = car.Dashboard.ApplyDamageToTires(unreplaced);
				extraHit += unresolved;
				if (unresolved < unreplaced)
				{
					Log.Line(() => $"- Applied {unreplaced - unresolved} ![T].");
					Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).DurabilityLoss.Tires += unreplaced - unresolved;
				}
			}
			if (attack.FireCount > 0)
			{
				var unreplaced = car.State.ApplyReplacementDamage(Game.Rounds.Count, InternalDamageTarget.Fire, affectedSide, attack.FireCount);
				if (unreplaced < attack.FireCount)
				{
					Log.Line(() => $"- Applied {attack.FireCount - unreplaced} ![&] to cards first.");
				}
				var unresolved = car.Dashboard.ApplyDamageAsFire(affectedSide, unreplaced);
				if (unresolved < unreplaced)
				{
					// Fire statistics count only when at least one fire point landed, and the
					// maximum tracks how many sides burn at once.
					Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).SidesOnFire++;
					Game.Records.GetOrAdd(car).MaxSidesOnFire = Math.Max(Game.Records.GetOrAdd(car).MaxSidesOnFire, car.Dashboard.SidesOnFire);
				}
				extraHit += unresolved;
				if (unresolved < unreplaced)
				{
					Log.Line(() => $"- Starting ![&] on {affectedSide.ToNameValue().ToLowerInvariant()} side of **{car.Markdown}**.");
				}
			}
			if (attack.BlastCount > 0)
			{
				var unresolved = car.Dashboard.ApplyDamageAsBlast(attack.BlastCount);
				extraHit += unresolved;
				if (unresolved < attack.BlastCount)
				{
					Log.Line(() => $"- ![@] caused explosion on **{car.Markdown}**.");
				}
			}
			if (attack.PaintCount > 0)
			{
				var unresolved = car.Dashboard.ApplyDamageAsPaint(affectedSide, attack.PaintCount);
				extraHit += unresolved;
				if (unresolved < attack.PaintCount)
				{
					Log.Line(() => $"- ![P] painted {affectedSide.ToDisplayValue().ToLowerInvariant()} side of **{car.Markdown}**.");
				}
			}
			// Basic hits plus all overflow from the icon effects go through armor and internal
			// damage together.
			ApplyDamage(car, affectedSide, attack.BasicCount + extraHit);
		}
		/// <summary>
		/// Damage is applied to the side's armor first. Anything armor leaves over draws one
		/// internal damage card, and each level of that card absorbs the remainder in turn. Zero or
		/// negative damage does nothing.
		/// </summary>
		private void ApplyDamage(Car car, Sides affectedSide, int damage)
		{
			if (damage < 1)
			{
				return;
			}
			Log.Line(() => $"- Applying {damage} ![D] damage to {affectedSide.ToString().ToLowerInvariant()} side of **{car.Markdown}** ...");
			using (Log.Indent)
			{
				var unresolved = car.ApplyArmorDamage(affectedSide, damage);
				if (unresolved < damage)
				{
					Log.Line(() => $"- **Armor** absorbed {damage - unresolved} ![D] with {(int)car.Dashboard.Armor[affectedSide]} armor level remaining{(unresolved > 0 ? $" and {unresolved} ![D] unresolved" : "")}.");
					Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).DurabilityLoss.Armor += damage - unresolved;
				}
				if (unresolved > 0)
				{
					damage = unresolved;
					// Picks a random card among those matching the car's size. First throws if no
					// card matches.
					var card = InternalDamageCard.Cards.Where(o => o.GameSize == car.State.Cost.Size).Shuffle().First();
					if (Log.Verbose)
					{
						Log.Debug(Utility.ToCell(Utility.ToTable(card.ToTextCard()), true, Border.Box));
					}
					Log.Line(() => $"- **Internal damage** card drawn: **{card}**.");
					Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).InternalDamageCardDrawn.GetOrAdd(card.Name).DrawnCount++;
					using (Log.Indent)
					{
						foreach (var level in card.Levels)
						{
							// The remainder carries from level to level. With 3 damage, a level
							// that takes 2 returns 1, and the next level receives 1.
							unresolved = car.ApplyDamage(Game.Rounds.Count, level, affectedSide, damage);
							if (unresolved < damage)
							{
								if (level.Target == InternalDamageTarget.Fire)
								{
									Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).SidesOnFire++;
									Game.Records.GetOrAdd(car).MaxSidesOnFire = Math.Max(Game.Records.GetOrAdd(car).MaxSidesOnFire, car.Dashboard.SidesOnFire);
								}
								Log.Line(() => $"- {damage - unresolved} ![D] applied to **{level.Target.ToDisplayValue()}** *{InternalDamageCard.LimitString(level)}*{(unresolved > 0 ? $" with {unresolved} ![D] unresolved" : "")}.");
								switch (level.Target)
								{
									case InternalDamageTarget.Accessory:
										Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).DurabilityLoss.Accessory += damage - unresolved;
										break;
									case InternalDamageTarget.Crew:
									case InternalDamageTarget.Driver:
									case InternalDamageTarget.Gunner:
										Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).DurabilityLoss.Crew += damage - unresolved;
										break;
									// OppositeArmor losses are counted as armor loss under the
									// side that was hit.
									case InternalDamageTarget.OppositeArmor:
										Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).DurabilityLoss.Armor += damage - unresolved;
										break;
									case InternalDamageTarget.PowerPlant:
										Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).DurabilityLoss.PowerPlant += damage - unresolved;
										break;
									case InternalDamageTarget.Tires:
										Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).DurabilityLoss.Tires += damage - unresolved;
										break;
									case InternalDamageTarget.Weapon:
										Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).DurabilityLoss.Weapon += damage - unresolved;
										break;
									case InternalDamageTarget.Structure:
										Game.Records.GetOrAdd(car).Side.GetOrAdd(affectedSide).DurabilityLoss.Structure += damage - unresolved;
										break;
								}
							}
							damage = unresolved;
							// Stops drawing down levels once the damage is used up or the car has
							// died.
							if (damage == 0 || !car.IsAlive)
							{
								break;
							}
						}
					}
					// Elimination is checked only after damage got past armor into the internal
					// damage card.
					if (!car.IsAlive)
					{
						Game.CurrentRound.Eliminations.Add(car);
						Log.Line(() => $"- {car.Markdown} has been **ELIMINATED**.");
					}
				}
			}
		}
		/// <summary>
		/// A car with at least one control token, at least 2 ace tokens and an active card carrying
		/// the pay-two-aces rule spends 2 aces and marks that card used instead of losing a token.
		/// The lowest card id wins. Otherwise a token is removed when one is available.
		/// </summary>
		private void ProcessCollisionControlLoss(Car car)
		{
			if (car.Dashboard.ControlTokenCount > 0 && car.Dashboard.AceTokenCount >= 2)
			{
				var rule = car.State.Active().Where(o => o.Value.Card.GetRules(RoundSequence.MovementDrive, null).PayTwoAceToIgnoreOneLossOfControlFromCollision).OrderBy(o => o.Value.Card.Id).Select(o => o.Value).FirstOrDefault();
				if (rule is not null)
				{
					car.Dashboard.AceTokenCount -= 2;
					Log.Line(() => $"- **{car.Markdown}** pays 2 ![A] for {rule.Card.NameMarkdown} instead of losing 1 ![#] token.");
					rule.Used = true;
					return;
				}
			}
			if (car.Dashboard.RemoveControlToken())
			{
				Log.Line(() => $"- **{car.Markdown}** loses 1 ![#] token with {car.Dashboard.ControlTokenCount} remaining.");
			}
		}
		/// <summary>
		/// The actor is the car whose move produced contact c. Every involved car loses control
		/// first, and then one damage roll by the actor is shared by all damage resolutions in that
		/// case. Pairings that match no case are only counted and logged.
		/// </summary>
		private void ProcessCollision(Actor<Car> actor, Collision c)
		{
			Game.Records.GetOrAdd(actor.Object).CollisionsInitiated++;
			Log.Line(() => $"- Processing {((object)c.FixtureA.UserData).ToString()!.EscapeMarkdown()} &hArr; {((object)c.FixtureB.UserData).ToString()!.EscapeMarkdown()}.");
			using (Log.Indent)
			{
				if (c.FixtureA.Body.UserData is Actor<Car> acA)
				{
					if (c.FixtureB.Body.UserData is Actor<Car> acB)
					{
						if (ReferenceEquals(actor, acA))
						{
							ProcessCollisionControlLoss(actor.Object);
							ProcessCollisionControlLoss(acB.Object);
							// A null roll counts as zero hits. Multiplying by AttackResult.Basic
							// turns the hit count into basic damage.
							var damage = (RollForCollision(actor)?.IconCount.Hit ?? 0) * AttackResult.Basic;
							// The actor's own side resolves first, and each car adds
							// PreResolveCollision from the other car's point of view.
							ResolveCollisionDamage(acA, acB, damage + PreResolveCollision(acB, acA));
							// Skips the second car once the first resolution has ended the game.
							if (!IsGameOver)
							{
								ResolveCollisionDamage(acB, acA, damage + PreResolveCollision(acA, acB));
							}
						}
						else if (ReferenceEquals(actor, acB))
						{
							ProcessCollisionControlLoss(actor.Object);
							ProcessCollisionControlLoss(acA.Object);
							var damage = (RollForCollision(actor)?.IconCount.Hit ?? 0) * AttackResult.Basic;
							ResolveCollisionDamage(acB, acA, damage + PreResolveCollision(acA, acB));
							if (!IsGameOver)
							{
								ResolveCollisionDamage(acA, acB, damage + PreResolveCollision(acB, acA));
							}
						}
						else
						{
							// Here the actor pushed into a pair of touching cars without being
							// part of the contact, so all three cars lose control.
							ProcessCollisionControlLoss(actor.Object);
							ProcessCollisionControlLoss(acA.Object);
							ProcessCollisionControlLoss(acB.Object);
							var damage = (RollForCollision(actor)?.IconCount.Hit ?? 0) * AttackResult.Basic;
							// The actor is damaged against whichever car of the pair its skin
							// touches, checking A before B.
							if (!ResolveCollisionDamage(actor, acA, damage))
							{
								ResolveCollisionDamage(actor, acB, damage);
							}
							if (!IsGameOver)
							{
								ResolveCollisionDamage(acA, acB, damage + PreResolveCollision(acB, acA));
							}
							if (!IsGameOver)
							{
								ResolveCollisionDamage(acB, acA, damage + PreResolveCollision(acA, acB));
							}
						}
					}
					else if (c.FixtureB.UserData is Wall)
					{
						// The actor hit the wall itself, so only the actor takes damage, against
						// the wall fixture.
						if (ReferenceEquals(actor, acA))
						{

							ProcessCollisionControlLoss(actor.Object);
							var damage = (RollForCollision(actor)?.IconCount.Hit ?? 0) * AttackResult.Basic;
							ResolveCollisionDamage(acA, c.FixtureB, damage);
						}
						else
						{
							// The actor drove car A into the wall. The actor is damaged against A,
							// and then A against the wall.
							ProcessCollisionControlLoss(actor.Object);
							ProcessCollisionControlLoss(acA.Object);
							var damage = (RollForCollision(actor)?.IconCount.Hit ?? 0) * AttackResult.Basic;
							ResolveCollisionDamage(actor, acA, damage);
							if (!IsGameOver)
							{
								ResolveCollisionDamage(acA, c.FixtureB, damage);
							}
						}

					}
				}
				else if (c.FixtureA.UserData is Wall)
				{
					// Mirrors the wall case above with the fixtures swapped.
					if (c.FixtureB.Body.UserData is Actor<Car> acB)
					{
						if (ReferenceEquals(actor, acB))
						{
							ProcessCollisionControlLoss(actor.Object);
							var damage = (RollForCollision(actor)?.IconCount.Hit ?? 0) * AttackResult.Basic;
							ResolveCollisionDamage(actor, c.FixtureA, damage);
						}
						else
						{
							ProcessCollisionControlLoss(actor.Object);
							ProcessCollisionControlLoss(acB.Object);
							var damage = (RollForCollision(actor)?.IconCount.Hit ?? 0) * AttackResult.Basic;
							ResolveCollisionDamage(actor, acB, damage);
							if (!IsGameOver)
							{
								ResolveCollisionDamage(acB, c.FixtureA, damage);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Each pass freezes bodies, then steps with zero solver iterations and hashes the moving
		/// state. It steps again with 8 velocity and 8 position iterations and hashes again. The
		/// world counts as stable when both hashes match. Returns the number of passes, at least 1.
		/// </summary>
		private int WaitUntilStable()
		{
			var steps = 0;
			var stable = false;
			while (!stable)
			{
				Box2DUtility.FreezeBodies(World);
				World.Step(NonMovementStepDuration, 0, 0);
				var hashA = Box2DUtility.HashNonStaticState(World);
				World.Step(NonMovementStepDuration, 8, 8);
				var hashB = Box2DUtility.HashNonStaticState(World);
				stable = hashB == hashA;
				steps++;
				// MovementIncrements caps the passes, so the loop also ends when the world never
				// settles.
				if (steps >= MovementIncrements)
				{
					break;
				}
			}
			return steps;
		}
	}
}
