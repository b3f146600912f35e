/*
 * Marker without data for classes and fields; derived classes do not inherit it.
 */
using System;

namespace Jallalio.CarWars.Cards;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
public class IgnoreAttribute : Attribute
{
}
