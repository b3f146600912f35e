/*
 * Class attribute that stores caveat text, passed through IfRedacted with a Card.Motto obscuring
 * and ToRansomNoteCase callback before the base stores it.
 */
using System;

namespace Jallalio.CarWars.Cards
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class CaveatAttribute : StringValueAttribute
    {
        public CaveatAttribute(string value)
            : base(value.IfRedacted(o => o.Obscure(Card.Motto).ToRansomNoteCase()))
        {
        }
    }
}
