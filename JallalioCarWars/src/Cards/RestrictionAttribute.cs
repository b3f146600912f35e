/*
 * Class attribute that holds one Restriction value; AllowMultiple lets a class list several
 * restrictions, one per attribute.
 */
using System;

namespace Jallalio.CarWars.Cards
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public class RestrictionAttribute : Attribute
    {
        public Restriction Value { get; }

        public RestrictionAttribute(Restriction value)
            : base()
        {
            this.Value = value;
        }
    }
}
