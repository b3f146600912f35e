/*
 * Class-only attribute that holds a build point integer through Int32ValueAttribute, plus an
 * optional FreeAdditional count set by an initializer.
 */
using System;

namespace Jallalio.CarWars.Cards
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class BuildPointAttribute : Int32ValueAttribute
    {
        public int FreeAdditional { get; init; }

        public BuildPointAttribute(int value)
            : base(value)
        {
        }
    }
}
