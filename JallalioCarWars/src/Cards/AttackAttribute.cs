/*
 * Class-only attribute that holds a dice string. Its constructor parses the string with
 * RollRequest.Parse and keeps the quick statistics of that roll.
 */
using System;

namespace Jallalio.CarWars.Cards;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
public class AttackAttribute : StringValueAttribute
{
    public AttackAttribute(string dice)
        : base(dice)
    {
        RollStatistics = RollRequest.Parse(dice).GetQuickStatistics();
    }
    public AttackAttribute(int plusBasicDamage, string dice)
        : this(dice)
    {
        // Scales AttackResult.Basic by the given count; the one-argument constructor leaves Plus
        // at its default.
        this.Plus = plusBasicDamage * AttackResult.Basic;
    }

    public Icon<Statistics> RollStatistics { get; }
    public AttackResult Plus { get; }
}
