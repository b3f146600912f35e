/*
 * Vector geometry helpers for System.Numerics: the length of a 3D vector, lifting a 2D vector onto
 * the z = 0 plane, and shortest-distance queries between line segments.
 * ClosestDistanceBetweenLines works on unit directions and solves for the closest points with
 * determinants. DistBetweenLines solves the same pair of conditions as a small linear system by
 * row reduction, then clamps each point per axis through ClampPointToLine. The 2D path measures
 * point-to-segment distances through GetClosestPointInLine. Line, Line2D and
 * ClosestLinePointResult are immutable carriers for these inputs and results.
 */
using System;
using System.Linq;
using System.Numerics;

namespace Jallalio
{
    public static class NumericsUtility
    {
        public static float Magnitude(this Vector3 @this)
        {
            return MathF.Sqrt(Vector3.Dot(@this, @this));
        }

        public static Vector3 Plane(this Vector2 @this)
        {
            return new Vector3(@this, 0.0f);
        }

        /// <summary>
        /// Scalar triple product a · (b × c), the determinant of the 3×3 matrix whose rows are a, b
        /// and c.
        /// </summary>
        private static float Determinant(Vector3 a, Vector3 b, Vector3 c)
        {
            return a.X * (b.Y * c.Z - b.Z * c.Y) + a.Y * (b.Z * c.X - b.X * c.Z) + a.Z * (b.X * c.Y - b.Y * c.X);
        }

        /// <summary>
        /// Treats a0–a1 and b0–b1 as finite segments and returns the closest point on each, plus
        /// the distance between those points.
        /// </summary>
        public static ClosestLinePointResult ClosestDistanceBetweenLines(
            Vector3 a0,
            Vector3 a1,
            Vector3 b0,
            Vector3 b1)
        {
            Vector3 segmentA = a1 - a0;
            Vector3 segmentB = b1 - b0;
            float lengthA = Magnitude(segmentA);
            float lengthB = Magnitude(segmentB);
            // Unit directions make the parameters below into distances along each segment, which
            // is why they are clamped against lengthA and lengthB rather than 1.
            Vector3 directionA = segmentA / lengthA;
            Vector3 directionB = segmentB / lengthB;
            Vector3 cross = Vector3.Cross(directionA, directionB);
            // The squared length of the cross product of two unit vectors is sin² of the angle
            // between them, so it is 0 exactly when the segments are parallel.
            float denominator = Magnitude(cross) * Magnitude(cross);
            if (denominator == 0.0f)
            {
                // Parallel case: the positions of b0 and b1 measured along A from a0, where a1
                // sits at lengthA.
                float projectionStart = Vector3.Dot(directionA, b0 - a0);
                float projectionEnd = Vector3.Dot(directionA, b1 - a0);
                // Both ends of B lie at or before a0, and the end with the smaller absolute
                // position is nearer. For example, positions -3 and -1 pick b1.
                if (projectionStart <= 0.0f && 0.0f >= projectionEnd)
                {
                    return MathF.Abs(projectionStart) < MathF.Abs(projectionEnd)
                        ? new ClosestLinePointResult()
                        {
                            Line1Closest = a0,
                            Line2Closest = b0,
                            Distance = Magnitude(a0 - b0)
                        }
                        : new ClosestLinePointResult()
                        {
                            Line1Closest = a0,
                            Line2Closest = b1,
                            Distance = Magnitude(a0 - b1)
                        };
                }

                // Both ends of B lie at or past a1. Positions are positive here, so the smaller
                // one is the nearer end: with lengthA 2, positions 5 and 3 pick b1.
                if (projectionStart >= lengthA && lengthA <= projectionEnd)
                {
                    return MathF.Abs(projectionStart) < MathF.Abs(projectionEnd)
                        ? new ClosestLinePointResult()
                        {
                            Line1Closest = a1,
                            Line2Closest = b0,
                            Distance = Magnitude(a1 - b0)
                        }
                        : new ClosestLinePointResult()
                        {
                            Line1Closest = a1,
                            Line2Closest = b1,
                            Distance = Magnitude(a1 - b1)
                        };
                }

                // Overlapping parallel segments: Distance is the gap from b0 to its foot on line
                // A. Both closest points come back as Vector3.Zero, so only Distance holds a
                // result in this case.
                return new ClosestLinePointResult()
                {
                    Line1Closest = Vector3.Zero,
                    Line2Closest = Vector3.Zero,
                    Distance = Magnitude(projectionStart * directionA + a0 - b0)
                };
            }

            Vector3 offset = b0 - a0;
            // Non-parallel case: paramA and paramB are the distances from a0 and b0 to the closest
            // points of the infinite lines. Example: A (0,0,0)→(2,0,0) and B (1,1,1)→(1,-1,1) give
            // cross (0,0,-1) and both params 1, so the closest points are (1,0,0) and (1,0,1), at
            // distance 1.
            float determinantA = Determinant(offset, directionB, cross);
            float determinantB = Determinant(offset, directionA, cross);
            float paramA = determinantA / denominator;
            float paramB = determinantB / denominator;
            Vector3 closestA = a0 + directionA * paramA;
            Vector3 closestB = b0 + directionB * paramB;
            if (paramA < 0.0f)
                closestA = a0;
            else if (paramA > lengthA)
                closestA = a1;
            if (paramB < 0.0f)
                closestB = b0;
            else if (paramB > lengthB)
                closestB = b1;
            // When A's point was moved to an endpoint, B's point is recomputed as that endpoint's
            // projection onto B, clamped to [0, lengthB].
            if (paramA < 0.0f || paramA > lengthA)
            {
                float projection = Vector3.Dot(directionB, closestA - b0);
                if (projection < 0.0f)
                    projection = 0.0f;
                else if (projection > lengthB)
                    projection = lengthB;
                closestB = b0 + directionB * projection;
            }

            // Runs after the block above, so it projects the possibly updated B point back onto A,
            // clamped to [0, lengthA].
            if (paramB < 0.0f || paramB > lengthB)
            {
                float projection = Vector3.Dot(directionA, closestB - a0);
                if (projection < 0.0f)
                    projection = 0.0f;
                else if (projection > lengthA)
                    projection = lengthA;
                closestA = a0 + directionA * projection;
            }

            return new ClosestLinePointResult()
            {
                Line1Closest = closestA,
                Line2Closest = closestB,
                Distance = Magnitude(closestA - closestB)
            };
        }

        /// <summary>
        /// Clamps each coordinate separately to the range the segment spans on that axis, which is
        /// the box with corners Start and End. For example, segment (0,0,0)→(2,2,0) and point
        /// (3,1,5) give (2,1,0).
        /// </summary>
        public static Vector3 ClampPointToLine(Vector3 pointToClamp, Line lineToClampTo)
        {

            Vector3 clampedPoint = Vector3.Zero;

            float minimumX, minimumY, minimumZ;
            float maximumX, maximumY, maximumZ;

            if (lineToClampTo.Start.X <= lineToClampTo.End.X)
            {
                minimumX = lineToClampTo.Start.X;
                maximumX = lineToClampTo.End.X;
            }
            else
            {
                minimumX = lineToClampTo.End.X;
                maximumX = lineToClampTo.Start.X;
            }

            if (lineToClampTo.Start.Y <= lineToClampTo.End.Y)
            {
                minimumY = lineToClampTo.Start.Y;
                maximumY = lineToClampTo.End.Y;
            }
            else
            {
                minimumY = lineToClampTo.End.Y;
                maximumY = lineToClampTo.Start.Y;
            }

            if (lineToClampTo.Start.Z <= lineToClampTo.End.Z)
            {
                minimumZ = lineToClampTo.Start.Z;
                maximumZ = lineToClampTo.End.Z;
            }
            else
            {
                minimumZ = lineToClampTo.End.Z;
                maximumZ = lineToClampTo.Start.Z;
            }

            clampedPoint.X = pointToClamp.X < minimumX ? minimumX : (pointToClamp.X > maximumX ? maximumX : pointToClamp.X);
            clampedPoint.Y = pointToClamp.Y < minimumY ? minimumY : (pointToClamp.Y > maximumY ? maximumY : pointToClamp.Y);
            clampedPoint.Z = pointToClamp.Z < minimumZ ? minimumZ : (pointToClamp.Z > maximumZ ? maximumZ : pointToClamp.Z);

            return clampedPoint;
        }

        /// <summary>
        /// Returns a Line from the closest point on l1 (Start) to the closest point on l2 (End), so
        /// its Length is the distance. A default Line with both ends at zero comes back when
        /// elimination meets a zero pivot, as it does for parallel segments.
        /// </summary>
        public static Line DistBetweenLines(Line l1, Line l2)
        {
            Vector3 A1 = l1.Start, A2 = l1.End, B1 = l2.Start, B2 = l2.End;
            Vector3 vectorA = A2 - A1, vectorB = B2 - B1;
            // Coefficients of the two closest-point conditions, which require the gap vector to be
            // perpendicular to vectorA and to vectorB. The unknowns are x, the fraction along l2,
            // and y, the fraction along l1, giving a·x + b·y = -c and d·x + e·y = -f.
            float a = vectorA.X * vectorB.X + vectorA.Y * vectorB.Y + vectorA.Z * vectorB.Z;
            float b = -MathF.Pow(vectorA.X, 2) - MathF.Pow(vectorA.Y, 2) - MathF.Pow(vectorA.Z, 2);
            float c = vectorA.X * B1.X - vectorA.X * A1.X + vectorA.Y * B1.Y - vectorA.Y * A1.Y + vectorA.Z * B1.Z - vectorA.Z * A1.Z;
            float d = MathF.Pow(vectorB.X, 2) + MathF.Pow(vectorB.Y, 2) + MathF.Pow(vectorB.Z, 2);
            float e = -(vectorA.X * vectorB.X) - vectorA.Y * vectorB.Y - vectorA.Z * vectorB.Z;
            float f = vectorB.X * B1.X - vectorB.X * A1.X + vectorB.Y * B1.Y - vectorB.Y * A1.Y + vectorB.Z * B1.Z - vectorB.Z * A1.Z;

            // Augmented 2×3 matrix. The last column holds the right-hand sides and ends up holding
            // the solution.
            float[,] matrix = { { a, b, -c }, { d, e, -f } };

            int n = matrix.GetUpperBound(0) + 1;

            // With n = 2 this runs only for row 0. If a is 0 (vectorA perpendicular to vectorB),
            // the rows are swapped so that d becomes the pivot.
            for (int i = 0; i + 1 < n; i++)

                if (matrix[i, i] == 0)
                {
                    //Find non-zero (pivot) element and swap
                    int pivotRow = i + 1;
                    for (; pivotRow < n; pivotRow++)
                        if (matrix[pivotRow, i] != 0) break;

                    if (pivotRow < n && matrix[pivotRow, i] != 0) // Swap this and non-zero rows.
                    {
                        float[] iRowStart = new float[n + 1];
                        for (int j = 0; j < n + 1; j++)
                        {
                            iRowStart[j] = matrix[pivotRow, j];
                            matrix[pivotRow, j] = matrix[i, j];
                            matrix[i, j] = iRowStart[j];
                        }
                    }
                    else
                    { /* no nonzero pivot.  The system has
                    * no solution (degenerate).
                    */
                        return new Line();
                    }
                }
            for (int i = 0; i + 1 < n; i++)

                //Perform elementary row operations
                for (int j = i + 1; j < n; j++)

                {
                    float k = matrix[i, i], m = matrix[j, i];
                    for (int @in = 0; @in < n + 1; @in++)
                    {
                        // Scales the lower row by the pivot and subtracts the scaled upper row,
                        // which clears column i without any division.
                        matrix[j, @in] = (matrix[j, @in] * k) - (matrix[i, @in] * m);
                    }
                }

            for (int i = n - 1; i >= 0; i--)

            //Back-substitute
            {

                // A zero diagonal means the reduced system has no single solution. Parallel
                // segments leave the second row's diagonal at zero.
                float k = matrix[i, i];
                if (k == 0)

                {
                    /* non-trivial solution exists.
                    */
                    return new Line();
                }
                else
                {
                    for (int @in = 0; @in < n + 1; @in++)
                    {
                        matrix[i, @in] /= k;
                    }

                    //Eliminate entries above pivots, to convert into reduced echelon form
                    for (int j = 0; j < i; j++)

                    {
                        // Only the right-hand column and column i change, because after dividing
                        // by its pivot every other entry of row i is already zero.
                        matrix[j, n] -= matrix[j, i] * matrix[i, n];
                        matrix[j, i] = 0;
                    }
                }
            }

            // t1 (x) scales vectorB and t2 (y) scales vectorA. These are fractions of the segment
            // vectors, so 0 and 1 land on the endpoints.
            float t1 = matrix[0, 2], t2 = matrix[1, 2];
            Vector3 line1End = new Vector3(){ X=A1.X + t2 * vectorA.X,Y= A1.Y + t2 * vectorA.Y,Z= A1.Z + t2 * vectorA.Z};

            Vector3 line2End = new Vector3() { X = B1.X + t1 * vectorB.X, Y = B1.Y + t1 * vectorB.Y, Z = B1.Z + t1 * vectorB.Z };

            // Per-axis clamping keeps each point within its own segment's box.
            Vector3 line1ClampedEnd = ClampPointToLine(line1End, l1);
            Vector3 line2ClampedEnd = ClampPointToLine(line2End, l2);

            return new Line(){ Start=line1ClampedEnd,End= line2ClampedEnd};
        }
        public readonly struct Line
        {
            public Vector3 Start { get; init; }

            public Vector3 End { get; init; }

            /// <summary>
            /// Euclidean distance between the two points, so for a DistBetweenLines result it is
            /// the gap between the segments.
            /// </summary>
            public float Length => Vector3.Distance(this.Start, this.End);
        }
        public readonly struct ClosestLinePointResult
        {
            public Vector3 Line1Closest { get; init; }

            public Vector3 Line2Closest { get; init; }

            public float Distance { get; init; }
        }

        /// <summary>
        /// Least of the four distances from each segment's endpoints to the other segment. NaN
        /// values, which a zero-length segment produces, are dropped. If all four are NaN, LINQ's
        /// Min on the empty sequence throws InvalidOperationException.
        /// </summary>
        public static float MinDistBetweenLines(Line2D l1, Line2D l2)
        {
            return new[]
            {
                GetDistanceFromPointToLine(l1.Start, l2.Start, l2.End),
                GetDistanceFromPointToLine(l1.End, l2.Start, l2.End),
                GetDistanceFromPointToLine(l2.Start, l1.Start, l1.End),
                GetDistanceFromPointToLine(l2.End, l1.Start, l1.End)
            }.Where(o => !float.IsNaN(o)).Min();
        }

        public static float GetDistanceFromPointToLine(Vector2 point, Vector2 linePoint1, Vector2 linePoint2)
        {
            var closestPoint = GetClosestPointInLine(point, linePoint1, linePoint2);
            return Vector2.Distance(point, closestPoint);
        }

        public static Vector2 GetClosestPointInLine(Vector2 point, Vector2 linePoint1, Vector2 linePoint2)
        {
            var v = linePoint2 - linePoint1;
            var u = point - linePoint1;

            var vLengthSquared = v.X * v.X + v.Y * v.Y;
            // Fraction of v at which the point projects, 0 at linePoint1 and 1 at linePoint2. For
            // segment (0,0)→(4,0), point (1,3) gives 0.25 and returns (1,0), while (6,2) gives
            // 1.5, clamped to 1, returning (4,0). A zero-length segment divides 0 by 0 into NaN,
            // which passes both clamps unchanged and makes the result NaN.
            float distanceAlongTravelVector = (u.X * v.X + u.Y * v.Y) / vLengthSquared;

            if (distanceAlongTravelVector < 0)
                distanceAlongTravelVector = 0; // clamp it to line segment
            if (distanceAlongTravelVector > 1)
                distanceAlongTravelVector = 1; // clamp it to line segment

            return linePoint1 + new Vector2(v.X * distanceAlongTravelVector, v.Y * distanceAlongTravelVector);
        }

        public readonly struct Line2D
        {
            public Vector2 Start { get; init; }

            public Vector2 End { get; init; }

            public float Length => Vector2.Distance(Start, End);
        }

    }
}
