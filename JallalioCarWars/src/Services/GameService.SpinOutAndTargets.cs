/*
 * Runs a car's spin-out as a short physics simulation, and finds the enemy cars a car can target
 * along with how many cars stand between them. PerformSpinOut first tallies the spin-out in the
 * car's records. Unless the game is over, it then hooks the contact listener, freezes the world,
 * gives the car a movement mass and steps the world in small increments, stopping at the first
 * car-to-car contact and passing each recorded contact to ProcessCollision. Targets and
 * ShieldsFromCover both build on corner points from Corners and on ray casts that only count the
 * primary, non-sensor fixtures of car actors. Permute supplies the corner pairs for the cover
 * count.
 */
namespace Jallalio.CarWars.Services
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Numerics;

    using System.Collections.Concurrent;

    using Box2DSharp.Collision.Shapes;
    using Box2DSharp.Common;
    using Box2DSharp.Dynamics;
    using Box2DSharp.Dynamics.Contacts;

    using Jallalio.CarWars.Simulation;
    using System.Diagnostics.CodeAnalysis;

    public partial class GameService : Service, IDisposable
    {
        /// <summary>
        /// Records first, then simulates. Every counter update happens before the IsGameOver check,
        /// so a spin-out is counted even when no motion is run. A speed, maneuver or spin value
        /// outside the handled cases throws NotImplementedException after the earlier counters have
        /// already been incremented.
        /// </summary>
        void PerformSpinOut(Actor<Car> actor, MovementResponse response, Maneuver spin)
        {
            // GetOrAdd creates the car's record on first use; the discard only drops the value of
            // the post-increment.
            _ = this.Game.Records.GetOrAdd(actor.Object).SpinOuts++;
            switch (actor.Object.Dashboard.Speed)
            {
                // Reverse is tallied together with speed one.
                case SpeedLevel.One:
                case SpeedLevel.R:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutCausedBySpeed1++;
                    break;

                case SpeedLevel.Two:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutCausedBySpeed2++;
                    break;

                case SpeedLevel.Three:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutCausedBySpeed3++;
                    break;

                case SpeedLevel.Four:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutCausedBySpeed4++;
                    break;


                case SpeedLevel.Five:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutCausedBySpeed5++;
                    break;

                default:
                    throw new NotImplementedException();
            }

            // This is the maneuver that was attempted, D0 through D4. The severity switch below
            // accepts only D1 to D4, so a spin of D0 throws there.
            switch (response.Maneuver)
            {
                case Maneuver.D0:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutCausedByD0++;
                    break;

                case Maneuver.D1:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutCausedByD1++;
                    break;

                case Maneuver.D2:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutCausedByD2++;
                    break;

                case Maneuver.D3:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutCausedByD3++;
                    break;

                case Maneuver.D4:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutCausedByD4++;
                    break;

                default:
                    throw new NotImplementedException();
            }

            switch (spin)
            {
                case Maneuver.D1:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutSeverityD1++;
                    break;

                case Maneuver.D2:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutSeverityD2++;
                    break;

                case Maneuver.D3:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutSeverityD3++;
                    break;

                case Maneuver.D4:
                    _ = this.Game.Records.GetOrAdd(actor.Object).SpinOutSeverityD4++;
                    break;

                default:
                    throw new NotImplementedException();
            }

            // Returning here, after tallying, keeps statistics for spin-outs that arrive once the
            // game has ended.
            if (IsGameOver)
            {
                return;
            }

            var collisions = default(List<Collision>);
            // Like the movement callback: the list exists after the first contact, and only
            // contacts between two cars are recorded.
            void CollisionUpdateWatcher(Contact contact)
            {
                collisions ??= [];
                if (contact.FixtureA.Body.UserData is Actor<Car> actor1 && contact.FixtureB.Body.UserData is Actor<Car> actor2)
                    collisions.Add(new() { FixtureA = contact.FixtureA, FixtureB = contact.FixtureB, Actor1 = actor1, Actor2 = actor2 });
            }
            // The callback is set before any stepping, so contacts from the first World.Step are
            // caught.
            this.ContactListener.ContactCallback = CollisionUpdateWatcher;
            World.FreezeBodies();

            // Reading the current mass data keeps the center and rotational inertia and replaces
            // only the mass. The same struct is reused afterwards to reset the mass.
            actor.Body.GetMassData(out var m);
            m.Mass = MovementMass;
            actor.Body.SetMassData(ref m);

            // Zero damping keeps the velocities set on each step from being reduced during that
            // step.
            actor.Body.LinearDamping = 0f;
            actor.Body.AngularDamping = 0f;
            // The sign of spinInDegrees gives the turn direction and picks the side of the offset
            // below.
            var spinInDegrees = actor.Object.TurnDegree(response.Direction, spin);
            // The angular velocity is the same on every step. For example, a spin of 450 degrees
            // becomes 90 after the modulo, then π/2 radians before normalizing.
            var angularVelocity = MathUtility.NormalizeRadians(MathUtility.ToRadians(spinInDegrees % 360f));
            // Turn applied on each step. With a spin of 90 degrees and 1000 MovementIncrements, each
            // step adds 0.09 degrees.
            var spinPerStep = spinInDegrees / MovementIncrements;

            // The offset is half the car's length back and half its width to the side, with the
            // side following the spin sign. A 90-degree spin gives +Width/2 and a -90-degree spin
            // gives -Width/2.
            var bodyCenterRelativeToHeading = new Vector2(-actor.Object.Size.Height / 2, actor.Object.Size.Width / ((spinInDegrees >= 0) ? 2 : -2));

            foreach (var i in Enumerable.Range(0, MovementIncrements))
            {
                // Other movable bodies are stopped before every step so only the spinning car
                // moves, and pushes from contacts don't carry into the next step.
                foreach (var other in World.NonStaticBodies().Where(other => (other != actor.Body)))
                {
                    other.SetLinearVelocity(Vector2.Zero);
                    other.SetAngularVelocity(0f);
                }

                var headingInRadians = MathUtility.NormalizeRadians(actor.Body.GetAngle());
                // The next heading is the current one plus one step of spin, wrapped in degrees:
                // 359.95 plus 0.09 becomes 0.04.
                var nextHeadingInRadians = MathUtility.ToRadians((MathUtility.FromRadians(headingInRadians) + spinPerStep) % 360f);

                // Rotating the same offset by the current and the next heading gives that point's
                // position at each. Their difference is the translation for this step.
                var currentPositionOfCenterOfBodyInWorld = Box2DUtility.Rotate(bodyCenterRelativeToHeading, headingInRadians);
                var nextPositionOfCenterOfBodyInWorld = Box2DUtility.Rotate(bodyCenterRelativeToHeading, nextHeadingInRadians);

                // The displacement is scaled by MovementMass rather than divided by the step time.
                // The body therefore translates along with its turn instead of spinning in place
                // about its own center.
                actor.Body.SetLinearVelocity((nextPositionOfCenterOfBodyInWorld - currentPositionOfCenterOfBodyInWorld) * MovementMass);
                actor.Body.SetAngularVelocity(angularVelocity);

                // The solver runs 8 velocity and 8 position iterations.
                World.Step(MovementStep, 8, 8);

                // Drawing happens only every MovementDrawIncrement steps; with an increment of 50,
                // steps 50, 100 and 150 draw.
                if (((i + 1) % MovementDrawIncrement) == 0)
                {
                    this.PlayfieldDrawer.Next(MovementDraw);
                }

                // Stepping stops after the first step that reported any car-to-car contact, and
                // the rest of the spin is not run. The list is still null if no contact happened.
                if (collisions?.Any() is true)
                {
                    using (Log.Indent)
                    {
                        Log.Line(() => $"{actor.Object} collsions with {string.Join(", ", from other in collisions select (actor == other.Actor1) ? other.Actor2.Object : other.Actor1.Object)}.");
                    }
                    break;
                }
            }

            // The bodies are settled, the mass is reset through the same mass data, and they are
            // settled again before any collision is processed.
            this.StabilizeBodies();

            m.Mass = 0f;
            actor.Body.SetMassData(ref m);
            actor.Body.LinearDamping = 0f;
            actor.Body.AngularDamping = 0f;

            this.StabilizeBodies();

            // Pending contact removals are handled first. Each recorded collision is then
            // processed with the spinning car as the moving actor.
            this.ContactListener.ProcessPendingCollisionRemovals();
            foreach (var collision in collisions ?? Enumerable.Empty<Collision>())
            {
                ProcessCollision(actor, collision);
            }

            // The final draw advances both drawers by a full step.
            this.DrawStepper.Next(1f);
            this.PlayfieldDrawer.Next(1f);
        }

        /// <summary>
        /// Lazy Cartesian product in row order. two is enumerated again for each element of one, so
        /// 4 items and 4 items yield 16 results.
        /// </summary>
        public static IEnumerable<TResult> Permute<T, TResult>(IEnumerable<T> one, IEnumerable<T> two, Func<T, T, TResult> selector)
        {
            foreach (var a in one)
            {
                foreach (var b in two)
                {
                    yield return selector(a, b);
                }
            }
        }

        /// <summary>
        /// Counts the distinct other cars hit by rays cast between every source corner and every
        /// target corner; with four corners each that is 16 rays. A car hit by several rays counts
        /// once, and the source and target are excluded. The result is the number of covering cars,
        /// and Count always yields a value.
        /// </summary>
        int? ShieldsFromCover(Actor<Car> source, Target target)
        {
            var sourceCorners = this.Corners(source.Body.GetPosition(), source.Body.GetAngle().NormalizeRadians(), Sides.All);
            var targetCorners = this.Corners(target.Actor.Body.GetPosition(), target.Actor.Body.GetAngle().NormalizeRadians(), Sides.All);

            return Permute(sourceCorners,
                           targetCorners,
                           (a, b) => (a, b))
                          .SelectMany(o => this.World.CastRay(o.a,
                                                              o.b,
                                                              oo => !oo.IsSensor
                                                                    &&
                                                                    oo.Body.UserData is Actor<Car> a
                                                                    &&
                                                                    oo == a.PrimaryFixture,
                                                              @continue: false)
                                      .ToArray())
                          .Select(o => o.Fixture.UserData as Car)
                          .WhereNotNull()
                          .Except((Car[])[source.Object, target.Actor.Object])
                          .Distinct()
                          .Count();
        }

        /// <summary>
        /// The iterator is lazy, so nothing runs, including the four ray casts, until the result is
        /// enumerated. Each enumeration repeats the whole work and yields living cars of other
        /// teams, nearest first.
        /// </summary>
        public IEnumerable<Target> Targets(Actor<Car> source)
        {
            var body = source.Body;
            var position = body.GetPosition();
            var heading = body.GetAngle().NormalizeRadians();
            var fixture = body.Fixtures().Where(o => !o.IsSensor).First();

            // Each world-space direction toward one of the car's corners is found by adding the
            // heading to that corner's angle.
            var vectorToFrontLeft = MathUtility.ToNormalVectorFromRadians(Car.FrontLeftAngle + heading);
            var vectorToFrontRight = MathUtility.ToNormalVectorFromRadians(Car.FrontRightAngle + heading);
            var vectorToBackLeft = MathUtility.ToNormalVectorFromRadians(Car.BackLeftAngle + heading);
            var vectorToBackRight = MathUtility.ToNormalVectorFromRadians(Car.BackRightAngle + heading);

            // Each ray goes from the car's center out to MaxDistance along one corner direction.
            // Only non-sensor primary fixtures of car actors count as hits, and @continue is true
            // here, unlike in ShieldsFromCover.
            var hitsFrontLeft = this.World.CastRay(position,
                                                   position + vectorToFrontLeft * MaxDistance,
                                                   o => !o.IsSensor
                                                        &&
                                                        o.Body.UserData is Actor<Car> a
                                                        &&
                                                        o == a.PrimaryFixture, @continue: true).ToArray();

            var hitsFrontRight = this.World.CastRay(position,
                                                    position + vectorToFrontRight * MaxDistance,
                                                    o => !o.IsSensor
                                                         &&
                                                         o.Body.UserData is Actor<Car> a
                                                         &&
                                                         o == a.PrimaryFixture, @continue: true).ToArray();

            var hitsBackLeft = this.World.CastRay(position,
                                                  position + vectorToBackLeft * MaxDistance,
                                                  o => !o.IsSensor
                                                       &&
                                                       o.Body.UserData is Actor<Car> a
                                                       &&
                                                       o == a.PrimaryFixture, @continue: true).ToArray();

            var hitsBackRight = this.World.CastRay(position,
                                                   position + vectorToBackRight * MaxDistance,
                                                   o => !o.IsSensor
                                                        &&
                                                        o.Body.UserData is Actor<Car> a
                                                        &&
                                                        o == a.PrimaryFixture, @continue: true).ToArray();

            // The source corners are computed once and reused for every candidate's distance.
            var sourceCorners = this.Corners(position, heading, Sides.All);

            // Bodies without a car actor drop out at the first filter, because `o?.Object.IsAlive
            // is true` is false for null; same-team cars drop out by team name. minDistance is the
            // distance between the closest segments of the two corner outlines. Candidates are
            // ordered by it, with ties broken by the smallest absolute angle off the source's
            // heading.
            foreach (var other in World.Bodies()
                                       .Select(o => o.UserData as Actor<Car>)
                                       .Where(o => o?.Object != source.Object && o?.Object.IsAlive is true)
                                       .Where(o => o.Object.Player.Team.Name != source.Object.Player.Team.Name)
                                       .Select(o => (o, position: o.Body.GetPosition(), heading: o.Body.GetAngle().NormalizeRadians()))
                                       .Select(o => (o.o, o.position, o.heading, vectorToTarget: o.position - position))
                                       .Select(o => (o.o, o.position, o.heading, o.vectorToTarget, distance: o.vectorToTarget.Length(), minDistance: this.MinDistanceFromClosestSegments(sourceCorners, this.Corners(o.position, o.heading, Sides.All)), relativeAngle: Box2DUtility.VectorAngle(MathUtility.ToNormalVectorFromRadians(heading), o.vectorToTarget.Normalize()).NormalizeRadians(), targetFixture: o.o.Body.Fixtures().Where(oo => !oo.IsSensor()).First()))
                                       .OrderBy(o => o.minDistance)
                                       .ThenBy(o => MathF.Abs(o.relativeAngle)))
            {
                var fromSides = Sides.None;
                // Quadrant flags come from the angle between the heading and the target's center,
                // bounded by the corner angles. An angle past a front corner therefore counts as a
                // side.
                if (other.relativeAngle.IsBetween(Car.FrontRightAngle, Car.FrontLeftAngle))
                {
                    fromSides |= Sides.Front;
                }
                if (other.relativeAngle.IsBetween(Car.FrontLeftAngle, Car.BackLeftAngle))
                {
                    fromSides |= Sides.Left;
                }
                if (other.relativeAngle.IsBetween(Car.BackRightAngle, Car.FrontRightAngle))
                {
                    fromSides |= Sides.Right;
                }
                // Back uses its own test because its range wraps around the limit of the
                // normalized angle, so it is written as an or of the two back corner angles.
                if (other.relativeAngle >= Car.BackLeftAngle || other.relativeAngle <= Car.BackRightAngle)
                {
                    fromSides |= Sides.Back;
                }
                // Diagonal flags are added when the matching corner ray hit this target's first
                // non-sensor fixture, and they can combine with a quadrant flag.
                if (hitsFrontLeft.Any(o => o.Fixture == other.targetFixture))
                {
                    fromSides |= Sides.FrontLeft;
                }
                if (hitsFrontRight.Any(o => o.Fixture == other.targetFixture))
                {
                    fromSides |= Sides.FrontRight;
                }
                if (hitsBackLeft.Any(o => o.Fixture == other.targetFixture))
                {
                    fromSides |= Sides.BackLeft;
                }
                if (hitsBackRight.Any(o => o.Fixture == other.targetFixture))
                {
                    fromSides |= Sides.BackRight;
                }

                // DistanceToBody receives the segment distance, not the center distance;
                // VectorToBody runs from center to center.
                yield return new Target
                {
                    Actor = other.o,
                    Position = other.position,
                    Heading = other.heading,
                    VectorToBody = other.vectorToTarget,
                    DistanceToBody = other.minDistance,
                    RelativeAngleToBody = other.relativeAngle,
                    FromSides = fromSides,
                };
            }
        }

        /// <summary>
        /// Returns the smallest distance between any point in a and any point in b. If either is
        /// empty, the loops never run and float.MaxValue is returned.
        /// </summary>
        private float MinDistance(IEnumerable<Vector2> a, IEnumerable<Vector2> b)
        {
            var result = float.MaxValue;
            foreach (var other in a)
            {
                foreach (var i in b)
                {
                    result = MathF.Min(result, Box2DUtility.Distance(other, i));
                }
            }
            return result;
        }

        /// <summary>
        /// Measures between the two closest segments picked by ClosestSegmentsFromPoints. Any
        /// failure is written to standard error and rethrown with its original stack.
        /// </summary>
        private float MinDistanceFromClosestSegments(IEnumerable<Vector2> a, IEnumerable<Vector2> b)
        {
            var ((firstStart, firstEnd), (secondStart, secondEnd)) = this.ClosestSegmentsFromPoints(a, b);
            var lineOne = new NumericsUtility.Line2D { Start = firstStart, End = firstEnd };
            var lineTwo = new NumericsUtility.Line2D { Start = secondStart, End = secondEnd };
            try
            {
                return NumericsUtility.MinDistBetweenLines(lineOne, lineTwo);
            }
            catch(Exception e)
            {
                Console.Error.WriteLine($"{e}");
                throw;
            }

        }
    }
}
