/*
 * Marker for classes that carries no data and is not inherited.
 */
using System;

namespace Jallalio.CarWars.Cards
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class IncompleteRulesAttribute : Attribute
    {
    }
}
