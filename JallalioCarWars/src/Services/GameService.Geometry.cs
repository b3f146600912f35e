/*
 * Geometry helpers and the end-of-game check for the game service. Corners moves a shape's
 * relative edge offsets into world space, and ClosestSegmentsFromPoints compares every cross pair
 * of two point sets to build the two nearest-facing segments.
 */
using Jallalio.CarWars.Simulation;
using System.Collections.Generic;
using System.Numerics;
using Box2DSharp.Common;
using Box2DSharp.Dynamics;
using System;
using System.Linq;


namespace Jallalio.CarWars.Services;

public partial class GameService : Service, IDisposable
{
    private (  (Vector2, Vector2), (Vector2, Vector2)) ClosestSegmentsFromPoints(
        IEnumerable<Vector2> firstPoints, IEnumerable<Vector2> secondPoints)
    {
        var smallestDistance = float.MaxValue;
        var closestSegment = (new Vector2(), new Vector2());


        
        var secondSmallestDistance = float.MaxValue;
        var secondClosestSegment = ( new Vector2(), new Vector2());
        
        foreach (var firstPoint in firstPoints)
            foreach (var secondPoint in secondPoints)
            {
                var distance = Box2DUtility.Distance(firstPoint, secondPoint);
                
                if (distance < smallestDistance)
                {
                    // Demoting the old closest pair keeps the runner-up correct.
                    secondSmallestDistance = smallestDistance;
                    secondClosestSegment = closestSegment;
                    
                    smallestDistance = distance;
                    closestSegment = (firstPoint, secondPoint);
                    
                }
                else if (distance < secondSmallestDistance)
                {
                    secondSmallestDistance = distance;
                    secondClosestSegment = (firstPoint, secondPoint);
                }
            }


        // Each segment joins points from one set: the first-set points of the two nearest pairs,
        // then their second-set points; with a single pair, the second point stays zero.
        return ((closestSegment.Item1, secondClosestSegment.Item1), (closestSegment.Item2, secondClosestSegment.Item2));
    }

    private IEnumerable<Vector2> Corners(Vector2 position, float angle, Sides sides)
    {
        // Distinct drops repeated offsets before rotating by angle and translating by position.
        return RelativeEdge(sides).Distinct().Select(o => (position + Box2DUtility.Rotate(o, angle))).ToArray();
    }


    /// <summary>
    /// True when living objects span at most one team name, including when none are alive.
    /// </summary>
    public bool IsGameOver =>
        !Game.RoundOrder.Where(o => o.Object.IsAlive)
            .GroupBy(o => o.Object.Player.Team.Name)
            .Skip(1)
            .Any();
}
