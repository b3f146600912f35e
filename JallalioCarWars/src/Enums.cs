/*
 * Holds the game's small value types and helpers. DiceResult classifies a rolled side by icon and
 * by whether it is a double. GameSize derives armor, build and crew points from a build-point
 * budget. It also caches twenty standard divisions and uses its Large or Small size to decide box
 * colors and which cards are allowed. Icon<T> and DamageCount group one value per icon kind or
 * damage kind, and ToOpposite flips a side.
 */
using System;
using System.Diagnostics;
namespace Jallalio.CarWars;

#region D6
[DebuggerDisplay("{this}")]
public struct DiceResult
{
    public DiceColor Color { get; init; }
    public DiceSide Side { get; init; }

    /// <summary>
    /// A double counts as 2 of its icon, matching how DiceType.Value scores DoubleSkidShield,
    /// DoubleWrench and DoubleHit.
    /// </summary>
    public bool IsDouble => Side is
        DiceSide.DoubleSkidShield or
        DiceSide.DoubleWrench or DiceSide.DoubleHit;

    public bool IsWrench => Side switch
    {
        DiceSide.DoubleWrench => true,
        DiceSide.Wrench => true,
        _ => false,
    };

    public bool IsSkidShield => Side switch
    {
        DiceSide.DoubleSkidShield => true,
        DiceSide.SkidShield => true,
        _ => false,
    };

    public bool IsHit => Side switch
    {
        DiceSide.Hit => true,
        DiceSide.DoubleHit => true,
        _ => false,
    };
}
#endregion
#region GameSize
public readonly struct GameSize
{
    /// <summary>
    /// The dictionary is built once, on first access. Division n maps to n * 4 build points, so key
    /// 3 holds 12 BP, 3 AP and 3 CP.
    /// </summary>
    private static readonly Lazy<IReadOnlyDictionary<int, GameSize>> DivisionCache =
        new(() => Enumerable.Range(1, 20).ToDictionary(o => o, o => new GameSize(o * 4)));

    public static IReadOnlyDictionary<int, GameSize> Division => DivisionCache.Value;

    private const int CostRequiresLarge = 6;

    public int Armor { get; init; }
    public int Build { get; init; }
    public int Crew { get; init; }
    public GameSizeType? SizeOverride { get; init; }

    /// <summary>
    /// Armor rounds the quarter down and Crew rounds it up. For example, 10 BP gives 2 AP and 3 CP,
    /// while 12 BP gives 3 of each.
    /// </summary>
    private GameSize(int buildPoints)
    {
        SizeOverride = null;
        Armor = buildPoints / 4;
        Build = buildPoints;
        Crew = (buildPoints / 4) + (buildPoints % 4 > 0 ? 1 : 0);
    }

    /// <summary>
    /// Without an override, anything from 24 BP up is Large, so division 6 and up are Large and
    /// division 1 to 5 Small.
    /// </summary>
    public GameSizeType Size => SizeOverride ?? (Build >= (4 * 6)
        ? GameSizeType.Large
        : GameSizeType.Small);
    /// <summary>
    /// The two players' box colors switch together with Size, so an override of Size changes them
    /// as well.
    /// </summary>
    public string BoxColorPlayerOne => Size == GameSizeType.Small ? "D51202" : "00AFD6";
    public string BoxColorPlayerTwo => Size == GameSizeType.Small ? "D5AF00" : "349E0B";

    /// <summary>
    /// Large games accept every card. Small games require both the build cost and the crew cost to
    /// be below 6, and a missing cost counts as 0. A card costing 6 BP is therefore rejected in a
    /// Small game.
    /// </summary>
    public bool IsAllowed(Cards.Card card) => Size switch
    {
        GameSizeType.Large => true,
        _ => (card.BuildPointCost ?? 0) < CostRequiresLarge
            && (card.CrewPointCost ?? 0) < CostRequiresLarge,
    };
    /// <summary>
    /// A with-expression can change Build or Crew so they no longer match a standard division. Only
    /// when Build is a multiple of 4 and Crew equals Build / 4 is it named as a division; for
    /// example, 12 BP with 3 CP gives "Division 3".
    /// </summary>
    public string DivisionString => Build % 4 == 0 && (Build / 4) == Crew
        ? $"Division {Build / 4}" : "Custom";

    public string CostString => $"[{Armor} AP, {Build} BP, {Crew} CP]";
    public string DivisionSizeLine => $"{DivisionString} ({Size.ToDisplayValue()})";
    public string CostLine => $"{Armor} AP, {Build} BP, {Crew} CP";
    public override string ToString() => $"{DivisionString} {CostString} ({Size.ToDisplayValue()})";
}
#endregion
#region Icons, Damage
/// <summary>
/// Holds one T per single icon and per two-icon choice. Seed is a shared instance with every slot
/// at default.
/// </summary>
public class Icon<T>
{
    public static Icon<T> Seed { get; } = new Icon<T>
    {
        Hit = default!,
        SkidShield = default!,
        Wrench = default!,
        HitOrSkidShield = default!,
        HitOrWrench = default!,
        SkidShieldOrWrench = default!,
    };

    public T Hit { get; init; } = default!;
    public T SkidShield { get; init; } = default!;
    public T Wrench { get; init; } = default!;

    public T HitOrSkidShield { get; init; } = default!;
    public T HitOrWrench { get; init; } = default!;
    public T SkidShieldOrWrench { get; init; } = default!;
}
/// <summary>
/// Each damage kind gets its own Counter&lt;Damage&gt;. The properties start as null-forgiven
/// defaults and are expected to be set through init.
/// </summary>
public class DamageCount
{
    public Counter<Damage> Basic { get; init; } = default!;
    public Counter<Damage> Tire { get; init; } = default!;
    public Counter<Damage> Fire { get; init; } = default!;
    public Counter<Damage> Blast { get; init; } = default!;
    public Counter<Damage> Paint { get; init; } = default!;
}
#endregion
#region Extension Methods
public static class EnumExtensions 
{
    /// <summary>
    /// Front and Back swap, as do Left and Right. Any other Sides value is returned unchanged
    /// rather than rejected.
    /// </summary>
    public static Sides ToOpposite(this Sides @this) => @this switch
    {
        Sides.Front => Sides.Back,
        Sides.Back => Sides.Front,
        Sides.Left => Sides.Right,
        Sides.Right => Sides.Left,
        _ => @this
    };
}
#endregion
