/*
 * Builds random start placements, each a center point plus an orientation in radians, inside a w
 * by h area centered on the origin. DistributeXY scatters count points on a shuffled lattice with
 * random headings. DistributeEdge picks from eight fixed corner and edge-midpoint spots that face
 * the origin, each slightly jittered. All randomness comes from the shared Static<Random>.
 */
using System;
using System.Linq;
using System.Numerics;

namespace Jallalio.CarWars
{
    public struct Placement
    {
        public Vector2 Center { get; init; }
        public float Orientation { get; init; }

        /// <summary>
        /// X and Y slots are shuffled separately, so every column slot and every row slot is used
        /// exactly once and no two placements share an x or a y. Orientation is NextSingle()*Tau -
        /// PI, a value in [-PI, PI).
        /// </summary>
        public static Placement[] DistributeXY(float w, float h, int count)
        {
            var indexX = Enumerable.Range(0, count).Shuffle().ToArray();
            var indexY = Enumerable.Range(0, count).Shuffle().ToArray();

            return Enumerable.Range(0, count).Select(o => new Placement
            {
                Center = CreatePoint(w, h, indexX[o], indexY[o], count),
                Orientation = Static<Random>.Do(oo => oo.NextSingle()) * MathF.Tau - MathF.PI,
            }).ToArray();
        }

        /// <summary>
        /// NextSingle is in [0,1), so the offset is in (-0.02, 0.02]; for example, 0 gives 0.02.
        /// </summary>
        private static float SmudgeXY() => (Static<Random>.Do(o => o.NextSingle()) - 0.5f) * -1f / 25f;
        /// <summary>
        /// Angle jitter is in (-2, 2] degrees before conversion to radians.
        /// </summary>
        private static float SmudgeAngleRadians() => MathUtility.ToRadians((Static<Random>.Do(o => o.NextSingle()) - 0.5f) * -1f * 4f);

        /// <summary>
        /// There are only eight spots, so count above 8 still returns 8. Count 0 or less returns
        /// none. All eight smudges are computed before the shuffle.
        /// </summary>
        public static Placement[] DistributeEdge(float w, float h, int count) =>
            new[]
            {
                new Placement
                {
                    // Each spot is 1.5 inside the edges. Its orientation points at the origin:
                    // from (-w/2, h/2) the direction to the center is (+,-), which is -PI/4.
                    Center = new Vector2(-w/2 + 1.5f + SmudgeXY(), h/2 - 1.5f + SmudgeXY()),
                    Orientation = -(MathF.PI) / 4f + SmudgeAngleRadians()
                },
                new Placement
                {
                    Center = new Vector2(w/2 - 1.5f + SmudgeXY(), -h/2 + 1.5f + SmudgeXY()),
                    Orientation = (3f/4f) * MathF.PI + SmudgeAngleRadians()
                },
                new Placement
                {
                    Center = new Vector2(-w/2 + 1.5f + SmudgeXY(), -h/2 + 1.5f + SmudgeXY()),
                    Orientation = (MathF.PI) / 4f + SmudgeAngleRadians()
                },
                new Placement
                {
                    Center = new Vector2(w/2 - 1.5f + SmudgeXY(), h/2 - 1.5f + SmudgeXY()),
                    Orientation = -(3f/4f) * MathF.PI + SmudgeAngleRadians()
                },
                new Placement
                {
                    Center = new Vector2(0 + SmudgeXY(), h/2 - 1.5f + SmudgeXY()),
                    Orientation = -(MathF.PI) / 2f + SmudgeAngleRadians()
                },
                new Placement
                {
                    Center = new Vector2(0 + SmudgeXY(), -h/2 + 1.5f + SmudgeXY()),
                    Orientation = (MathF.PI) / 2f + SmudgeAngleRadians()
                },
                new Placement
                {
                    Center = new Vector2(-w/2 + 1.5f + SmudgeXY(), 0 + SmudgeXY()),
                    Orientation = 0 + SmudgeAngleRadians()
                },
                new Placement
                {
                    Center = new Vector2(w/2 - 1.5f + SmudgeXY(), 0 + SmudgeXY()),
                    Orientation = MathF.PI + SmudgeAngleRadians()
                },
            }.Shuffle().Take(count).ToArray();

        /// <summary>
        /// The span is split into count+1 equal gaps so points never sit on an edge. For example,
        /// w=12 and count=3 give x of -3, 0 and 3 for indexes 0 to 2.
        /// </summary>
        private static Vector2 CreatePoint(float w, float h, int xindex, int yindex, int count)
        {
            var x = -w / 2 + w * ((xindex + 1f) / (count + 1));
            var y = -h / 2 + h * ((yindex + 1f) / (count + 1));
            return new Vector2(x, y);
        }
    }
}
