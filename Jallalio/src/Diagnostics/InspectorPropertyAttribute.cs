/*
 * Marker attribute that is allowed only on properties and carries no data.
 */
using System;

namespace Jallalio.Diagnostics;

[AttributeUsage(AttributeTargets.Property)]
public class InspectorPropertyAttribute : Attribute
{
}
