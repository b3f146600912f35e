/*
 * Class-only, non-inherited attribute that stores a single crew point integer through
 * Int32ValueAttribute.
 */
using System;

namespace Jallalio.CarWars.Cards
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class CrewPointAttribute : Int32ValueAttribute
    {
        public CrewPointAttribute(int value)
            : base(value)
        {
        }
    }
}
