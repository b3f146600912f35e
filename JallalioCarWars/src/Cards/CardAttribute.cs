/*
 * Tags a class with a card type and an optional subtype. The one-argument constructor leaves
 * Subtype null, and the two-argument one chains to it first.
 */
using System;

namespace Jallalio.CarWars.Cards;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
public class CardAttribute : Attribute
{
    public CardType Type { get; }
    public CardSubtype? Subtype { get; }

    public CardAttribute(CardType type, CardSubtype subtype)
        : this(type)
    {
        this.Subtype = subtype;
    }

    public CardAttribute(CardType type)
    {
        this.Type = type;
    }
}
