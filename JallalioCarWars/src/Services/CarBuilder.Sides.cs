using Jallalio.CarWars.Cards;

namespace Jallalio.CarWars.Services;

public partial class CarBuilder
{
    /// <summary>
    /// One area of the car as a grid of text cards, |columns| to a row; a negative count stacks the
    /// rows upwards, so the short row ends outermost (the front). No cards give null, which
    /// ToSingleCellRow drops.
    /// </summary>
    string ToSideDisplay(IEnumerable<Card> cards, Sides side, int columns, bool detail, TechDisplay td, bool code) => cards.Any()
        ? cards
            .Select(o => ToCardDisplay(o.Id, side, detail, td, code))
            .FilledBatch(Math.Abs(columns), "")
            .X(o => columns < 0 ? o.Reverse() : o)
            .ToTable()
            .ToCellLines(true, Border.None, ContentAlign.Center)
            .Join()
        : null;

    /// <summary>
    /// The same rows as ToSideDisplay, as cards; the renderer centres a short row.
    /// </summary>
    Card[][] ToSideLayout(IEnumerable<Card> cards, Sides side, int columns) => cards
        .Chunk(Math.Abs(columns))
        .X(o => columns < 0 ? o.Reverse() : o)
        .ToArray();
}
