/*
 * Links game objects to Box2D bodies. Actor holds a body and its main fixture, and finds what
 * touches a sensor picked by its string user data. Actor<T> exposes its object's obstacle type,
 * and Wall is an optionally labeled obstacle.
 */
using Box2DSharp.Dynamics;
using Body = Box2DSharp.Dynamics.Body;

namespace Jallalio.CarWars.Simulation;

public abstract class Actor
{
    public int MaxTerrainLevel => 0;

    public Body Body { get; init; }

    public Fixture PrimaryFixture { get; init; }

    public IReadOnlyList<Fixture> Overlaps(string sensorName)
    {
        var map = Box2DUtility.ToBodyFixtureMap(Box2DUtility.Contacts(Body.World));

        if (map.TryGetValue(Body, out IReadOnlyDictionary<Fixture, IReadOnlyList<Fixture>> contacts))
        {
            // First throws when no sensor on the body carries this name.
            Fixture sensor = Box2DUtility.Sensors(Body).First(o => o.UserData as string == sensorName);

            if (contacts.TryGetValue(sensor, out IReadOnlyList<Fixture> fixtures))
                return fixtures;
        }

        // Null, not an empty list, means the body or sensor has no contacts.
        return null;
    }
}

public class Actor<T> : Actor, IObstacle
    where T : IObstacle
{
    public T Object { get; init; }

    ObstacleTypes IObstacle.Type => Object.Type;

    public override string ToString()
    {
        return $"({typeof(T).Name}) {Object}";
    }
}

public class Wall : IObstacle
{
    ObstacleTypes IObstacle.Type => ObstacleTypes.Wall;
    public string Label { get; init; }

    public override string ToString()
    {
        return nameof(Wall) + (Label is null ? null : StringUtility.Wrap(Label, " (", ")"));
    }
}
