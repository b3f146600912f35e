/*
 * Class attribute that holds one TechLevel. The int constructor casts directly, so any integer is
 * accepted, even one that matches no TechLevel member.
 */
using System;

using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards;


[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
public class TechLevelAttribute : Attribute
{
    public TechLevel Value { get; }

    public TechLevelAttribute(TechLevel value)
        : base()
    {
        Value = value;
    }
    public TechLevelAttribute(int value) => Value = (TechLevel)value;
}
