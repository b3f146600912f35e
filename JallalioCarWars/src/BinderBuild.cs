/*
 * Models a car as a 4×4 binder grid of card ids, with BinderLayout giving each cell's slot kind,
 * indexed [X, Y]. X runs from front (0) to back (3), and Y from the left side (0) to the right
 * side (3). Slots enumerates cells, optionally only empty or only filled ones. The side indexer
 * and GetConfiguration group filled cells by side, and Matches finds cells whose slot kind accepts
 * a card. Example is a fully filled sample layout.
 */
using Jallalio.CarWars.Cards;

namespace Jallalio.CarWars
{
    public struct Position
    {
        public int X { get; init; }
        public int Y { get; init; }

        /// <summary>
        /// Mirrors BinderLayout cell by cell; coordinates outside the 4×4 grid give an empty label.
        /// </summary>
        public string Label => (X, Y) switch
        {
            (0, 0) => "Utility 1",
            (0, 1) => "Front Mount 1",
            (0, 2) => "Front Mount 2",
            (0, 3) => "Utility 2",
            (1, 0) => "Left Mount 1",
            (1, 1) => "Driver",
            (1, 2) => "Gunner",
            (1, 3) => "Right Mount 1",
            (2, 0) => "Left Mount 2",
            (2, 1) => "Crew 1",
            (2, 2) => "Crew 2",
            (2, 3) => "Right Mount 2",
            (3, 0) => "Utility 3",
            (3, 1) => "Back Mount 1",
            (3, 2) => "Back Mount 2",
            (3, 3) => "Utility 4",
            _ => "",
        };

        public override string ToString()
        {
            return $"[{this.X},{this.Y}]";
        }
    }

    public struct Slot
    {
        public CardSlotKind Kind { get; init; }
        public Position Position { get; init; }

        public override string ToString()
        {
            return $"{this.Position} {this.Position.Label}";
        }
    }

    public class BinderBuild
    {
        public static BinderBuild Example => new BinderBuild().SetLayout(new Id<Card>[,]
        {
            { "Drop.Punchbumper", "Set3.Ravager", "Set3.Ravager", "Crew.DrivingBoots" },
            { "UncleAl.RadarDetector", "Core.AmateurDriver", "UncleAl.Hacker", "Set1.AdvancedFiringInterface" },
            { "Playmat.OffRoadSuspension", "Core.AssaultRifle", "UncleAl.SteadyAimGimbal", "Core.TargetingComputer" },
            { "Core.HighDensityRadials", "Core.AutomaticFireSuppressor", "Armory.LightRecoillessRifle", "Crew.StabilityController" },
        });

        /// <summary>
        /// Lists the same 16 cells as BinderLayout, ordered crew cells first, then front, back,
        /// left and right mounts, then the utility corners.
        /// </summary>
        public static IEnumerable<Slot> Fill = new Slot[]
        {
            new() { Position = new() { X = 1, Y = 1 }, Kind = CardSlotKind.Driver },
            new() { Position = new() { X = 1, Y = 2 }, Kind = CardSlotKind.Gunner },
            new() { Position = new() { X = 2, Y = 1 }, Kind = CardSlotKind.CrewOrTurret },
            new() { Position = new() { X = 2, Y = 2 }, Kind = CardSlotKind.Crew },
            new() { Position = new() { X = 0, Y = 1 }, Kind = CardSlotKind.FrontMount },
            new() { Position = new() { X = 0, Y = 2 }, Kind = CardSlotKind.FrontMount },
            new() { Position = new() { X = 3, Y = 1 }, Kind = CardSlotKind.BackMount },
            new() { Position = new() { X = 3, Y = 2 }, Kind = CardSlotKind.BackMount },
            new() { Position = new() { X = 1, Y = 0 }, Kind = CardSlotKind.LeftMount },
            new() { Position = new() { X = 2, Y = 0 }, Kind = CardSlotKind.LeftMount },
            new() { Position = new() { X = 1, Y = 3 }, Kind = CardSlotKind.RightMount },
            new() { Position = new() { X = 2, Y = 3 }, Kind = CardSlotKind.RightMount },
            new() { Position = new() { X = 0, Y = 0 }, Kind = CardSlotKind.Utility },
            new() { Position = new() { X = 0, Y = 3 }, Kind = CardSlotKind.Utility },
            new() { Position = new() { X = 3, Y = 0 }, Kind = CardSlotKind.Utility },
            new() { Position = new() { X = 3, Y = 3 }, Kind = CardSlotKind.Utility },
        };

        /// <summary>
        /// The first index is X (row) and the second is Y (column), matching Position and the
        /// Binder array.
        /// </summary>
        public static CardSlotKind[,] BinderLayout = new CardSlotKind[,]
        {
            { CardSlotKind.Utility, CardSlotKind.FrontMount, CardSlotKind.FrontMount, CardSlotKind.Utility },
            { CardSlotKind.LeftMount, CardSlotKind.Driver, CardSlotKind.Gunner, CardSlotKind.RightMount },
            { CardSlotKind.LeftMount, CardSlotKind.CrewOrTurret, CardSlotKind.Crew, CardSlotKind.RightMount },
            { CardSlotKind.Utility, CardSlotKind.BackMount, CardSlotKind.BackMount, CardSlotKind.Utility },
        };

        /// <summary>
        /// open null yields every cell; true yields only cells equal to Id&lt;Card&gt;.None; false
        /// yields only filled ones. Order is row by row: X outer, Y inner.
        /// </summary>
        public IEnumerable<Slot> Slots(bool? open = null)
        {
            foreach (var x in Enumerable.Range(0, BinderLayout.GetLength(0)))
            foreach (var y in Enumerable.Range(0, BinderLayout.GetLength(1)))
                if (open is null || open.Value == (Binder[x, y] == Id<Card>.None))
                {
                    yield return new Slot { Kind = BinderLayout[x, y], Position = new Position { X = x, Y = y } };
                }
        }

        /// <summary>
        /// Returns the ids in filled slots whose kind lies on the given side.
        /// </summary>
        public IEnumerable<Id<Card>> this[Sides side] =>
            Slots(false).Where(o => o.Kind.Side == side).Select(o => this[o.Position]);

        public ILookup<Sides, Id<Card>> GetConfiguration()
        {
            return Slots(false).Select(o => new { Side = o.Kind.Side, Id = this[o.Position] }).ToLookup(o => o.Side, o => o.Id);
        }

        /// <summary>
        /// A slot accepts a card when any allowed entry has the card's Type and either no Subtype
        /// or the same Subtype; open filters the slots as in Slots.
        /// </summary>
        public IEnumerable<Position> Matches(Card card, bool? open = null)
        {
            return Slots(open)
                .Where
                (
                    o => o.Kind.Allowed
                        .Any(oo =>
                        {
                            if (oo.Type == card.Type) return oo.Subtype == null || oo.Subtype == card.Subtype;
                            return false;
                        })
                )
                .Select(o => o.Position);
        }

        public Id<Card> this[Position position]
        {
            get => Binder[position.X, position.Y];
            set => Binder[position.X, position.Y] = value;
        }

        private Id<Card>[,] Binder { get; } = new Id<Card>[4, 4];

        /// <summary>
        /// Copies the source in row-major order, so source row i becomes X = i; a source with more
        /// than 16 elements makes the copy throw.
        /// </summary>
        private BinderBuild SetLayout(Id<Card>[,] cards)
        {
            Array.ConstrainedCopy(cards, 0, this.Binder, 0, cards.Length);
            return this;
        }

        /// <summary>
        /// The row-major flattening is split into chunks of 4, one per X row.
        /// </summary>
        public IEnumerable<IEnumerable<Id<Card>>> CardLayout => Binder.Cast<Id<Card>>().Chunk(4);
        public IEnumerable<Id<Card>> Cards => Binder.Cast<Id<Card>>();
    }
}
