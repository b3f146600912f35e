/*
 * Groups cards into six named regions, each a jagged array of card rows that is set once at
 * initialization.
 */
using Jallalio.CarWars.Cards;

namespace Jallalio.CarWars
{
    class RenderLayout
    {
        public Card[][] Front { get; init; }
        public Card[][] Left { get; init; }
        public Card[][] Mid { get; init; }
        public Card[][] Right { get; init; }
        public Card[][] Crew { get; init; }
        public Card[][] Back { get; init; }
    }
}
