/*
 * Class attribute that holds one Exclusive value; AllowMultiple lets a class carry several of
 * them.
 */
using System;

namespace Jallalio.CarWars.Cards;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
public class ExclusiveAttribute : Attribute
{
    public Exclusive Value { get; }

    public ExclusiveAttribute(Exclusive value)
        : base()
    {
        this.Value = value;
    }
}
