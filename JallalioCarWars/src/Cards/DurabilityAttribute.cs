/*
 * Stores a single durability integer; unlike the crew and build point attributes, derived classes
 * inherit it.
 */
using System;

namespace Jallalio.CarWars.Cards
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class DurabilityAttribute : Int32ValueAttribute
    {
        public DurabilityAttribute(int value)
            : base(value)
        {
        }
    }
}
