/*
 * Inherited class attribute that stores one integer count, so an inheritance-aware lookup finds a
 * base class's value.
 */
using System;

namespace Jallalio.CarWars.Cards
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class NumberPerColorAttribute : Int32ValueAttribute
    {
        public NumberPerColorAttribute(int value)
            : base(value)
        {
        }
    }
}
