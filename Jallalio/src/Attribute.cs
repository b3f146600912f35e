/*
 * Attribute base classes that carry one string or int value, several string-valued markers, and an
 * order marker whose default value is the source line where it is applied.
 */
using System;
using System.Runtime.CompilerServices;

namespace Jallalio;

public abstract class StringValueAttribute : Attribute
{
    public string Value { get; }

    public StringValueAttribute(string value)
    {
        Value = value;
    }
}

public abstract class Int32ValueAttribute : Attribute
{
    public int? Value { get; }

    public Int32ValueAttribute(int value)
    {
        Value = value;
    }
}

[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
public class NameAttribute : StringValueAttribute
{
    public NameAttribute(string value) : base(value) {}
}

[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
public class KeyAttribute : StringValueAttribute
{
    public KeyAttribute(string value) : base(value) {}
}

[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
public class DisplayAttribute : StringValueAttribute
{
    public DisplayAttribute(string value) : base(value) {}
}

[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
public class ColorAttribute : StringValueAttribute
{
    public ColorAttribute(string value) : base(value) {}
}

[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
public sealed class OrderAttribute : Attribute
{
    public int Order { get; init; }
    /// <summary>
    /// CallerLineNumber fills lineNumber with the line of the attribute's usage, so sorting by
    /// Order recovers declaration order within one file. Because the property is init, an explicit
    /// Order = n in the usage replaces it.
    /// </summary>
    public OrderAttribute([CallerLineNumber] int lineNumber = 0)
    {
        Order = lineNumber;
    }
}
