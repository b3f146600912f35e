/*
 * Maps a die's color and rolled face to an icon outcome, then turns that outcome into a count of
 * icons. GetDiceSide holds the face table for every color. Value and Count both run the face
 * through it and express the same result in two forms: Value as a Counter<IconType> and Count as
 * an IconCount with one field set. A double face yields 2 of its icon, and any other face yields
 * 1.
 */
namespace Jallalio.CarWars;

public static class DiceType
{
    /// <summary>
    /// Each color's table covers six faces. Red has 3 SkidShield, 1 Wrench and 2 Hit. Yellow has 2
    /// SkidShield, 3 Hit and 1 DoubleHit. Green has 1 SkidShield, 2 Wrench, 1 Hit and 2 DoubleHit.
    /// Blue splits 3 SkidShield and 3 Hit. Black has 1 SkidShield, 4 Wrench and 1 Hit. White has
    /// one of each single and double face. The All* colors show one icon on every face.
    /// </summary>
    public static DiceSide GetDiceSide(DiceColor color, D6 side)
    {
        // A color outside the listed ones throws NotImplementedException. A face outside Side1 to
        // Side6, such as D6.Unknown, returns default(DiceSide) instead of throwing.
        return color switch
        {
            DiceColor.Red => side switch
            {
                D6.Side1 => DiceSide.SkidShield,
                D6.Side2 => DiceSide.SkidShield,
                D6.Side3 => DiceSide.SkidShield,

                D6.Side4 => DiceSide.Wrench,

                D6.Side5 => DiceSide.Hit,
                D6.Side6 => DiceSide.Hit,

                _ => default,
            },
            DiceColor.Yellow => side switch
            {
                D6.Side1 => DiceSide.SkidShield,
                D6.Side2 => DiceSide.SkidShield,

                D6.Side3 => DiceSide.Hit,
                D6.Side4 => DiceSide.Hit,
                D6.Side5 => DiceSide.Hit,

                D6.Side6 => DiceSide.DoubleHit,

                _ => default,
            },
            DiceColor.Green => side switch
            {
                D6.Side1 => DiceSide.SkidShield,

                D6.Side2 => DiceSide.Wrench,
                D6.Side3 => DiceSide.Wrench,

                D6.Side4 => DiceSide.Hit,
                D6.Side5 => DiceSide.DoubleHit,
                D6.Side6 => DiceSide.DoubleHit,

                _ => default,
            },
            DiceColor.Blue => side switch
            {
                D6.Side1 => DiceSide.SkidShield,
                D6.Side2 => DiceSide.SkidShield,
                D6.Side3 => DiceSide.SkidShield,

                D6.Side4 => DiceSide.Hit,
                D6.Side5 => DiceSide.Hit,
                D6.Side6 => DiceSide.Hit,

                _ => default,
            },
            DiceColor.Black => side switch
            {
                D6.Side1 => DiceSide.SkidShield,

                D6.Side2 => DiceSide.Wrench,
                D6.Side3 => DiceSide.Wrench,
                D6.Side4 => DiceSide.Wrench,
                D6.Side5 => DiceSide.Wrench,

                D6.Side6 => DiceSide.Hit,
                _ => default,
            },
            DiceColor.White => side switch
            {
                D6.Side1 => DiceSide.SkidShield,
                D6.Side2 => DiceSide.DoubleSkidShield,

                D6.Side3 => DiceSide.Wrench,
                D6.Side4 => DiceSide.DoubleWrench,

                D6.Side5 => DiceSide.Hit,
                D6.Side6 => DiceSide.DoubleHit,

                _ => default,
            },
            DiceColor.AllHit => side switch
            {
                D6.Side1 => DiceSide.Hit,
                D6.Side2 => DiceSide.Hit,
                D6.Side3 => DiceSide.Hit,
                D6.Side4 => DiceSide.Hit,
                D6.Side5 => DiceSide.Hit,
                D6.Side6 => DiceSide.Hit,

                _ => default,
            },
            DiceColor.AllSkidShield => side switch
            {
                D6.Side1 => DiceSide.SkidShield,
                D6.Side2 => DiceSide.SkidShield,
                D6.Side3 => DiceSide.SkidShield,
                D6.Side4 => DiceSide.SkidShield,
                D6.Side5 => DiceSide.SkidShield,
                D6.Side6 => DiceSide.SkidShield,

                _ => default,
            },
            DiceColor.AllWrench => side switch
            {
                D6.Side1 => DiceSide.Wrench,
                D6.Side2 => DiceSide.Wrench,
                D6.Side3 => DiceSide.Wrench,
                D6.Side4 => DiceSide.Wrench,
                D6.Side5 => DiceSide.Wrench,
                D6.Side6 => DiceSide.Wrench,

                _ => default,
            },
            _ => throw new NotImplementedException(),
        };
    }
    /// <summary>
    /// Example: Yellow with Side6 maps to DoubleHit, so this returns a counter of IconType.Hit with
    /// 2.
    /// </summary>
    public static Counter<IconType> Value(DiceColor color, D6 side)
    {
        // Any DiceSide not handled below, including a default returned for an unmatched face,
        // reaches the throwing default branch.
        switch (GetDiceSide(color, side))
        {
            case DiceSide.SkidShield: return new(IconType.SkidShield, 1);
            case DiceSide.DoubleSkidShield: return new(IconType.SkidShield, 2);

            case DiceSide.Wrench: return new(IconType.Wrench, 1);
            case DiceSide.DoubleWrench: return new(IconType.Wrench, 2);

            case DiceSide.Hit: return new(IconType.Hit, 1);
            case DiceSide.DoubleHit: return new(IconType.Hit, 2);

            // The message names the color and face that produced the unhandled side, which helps
            // trace a bad input.
            default: throw new NotImplementedException(
                $"GetDiceSide({color}, {side})");
        }
    }
    /// <summary>
    /// Example: White with Side4 maps to DoubleWrench, so this returns an IconCount with only
    /// Wrench set to 2 and the other fields left at their defaults.
    /// </summary>
    public static IconCount Count(DiceColor color, D6 side)
    {
        switch (GetDiceSide(color, side))
        {
            case DiceSide.SkidShield: return new() { SkidShield = 1 };
            case DiceSide.DoubleSkidShield: return new() { SkidShield = 2 };

            case DiceSide.Wrench: return new() { Wrench = 1 };
            case DiceSide.DoubleWrench: return new() { Wrench = 2 };

            case DiceSide.Hit: return new() { Hit = 1 };
            case DiceSide.DoubleHit: return new() { Hit = 2 };

            // Unlike Value, this throw carries no message.
            default: throw new NotImplementedException();
        };
    }
}
