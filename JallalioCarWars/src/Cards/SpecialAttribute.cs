/*
 * Class attribute that holds one Damage value; AllowMultiple lets a class carry several, one per
 * Damage value.
 */
using System;

namespace Jallalio.CarWars.Cards
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public class SpecialAttribute : Attribute
    {
        public Damage Value { get; }

        public SpecialAttribute(Damage value)
            : base()
        {
            this.Value = value;
        }
    }
}
