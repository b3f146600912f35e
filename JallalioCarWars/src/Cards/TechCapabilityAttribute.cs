/*
 * Class attribute that holds one TechCapabilities value; AllowMultiple lets a class carry several
 * of them side by side.
 */
using System;

namespace Jallalio.CarWars.Cards;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
public class TechCapabilityAttribute : Attribute
{
    public TechCapabilities Value { get; }

    public TechCapabilityAttribute(TechCapabilities value)
        : base()
    {
        this.Value = value;
    }
}
