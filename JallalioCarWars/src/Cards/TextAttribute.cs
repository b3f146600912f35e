/*
 * Allows several text lines per class; each value goes through the same IfRedacted and Card.Motto
 * obscuring that CaveatAttribute applies.
 */
using System;

namespace Jallalio.CarWars.Cards
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public class TextAttribute : StringValueAttribute
    {
        public TextAttribute(string value)
            : base(value.IfRedacted(o => o.Obscure(Card.Motto).ToRansomNoteCase()))
        {
        }
    }
}
