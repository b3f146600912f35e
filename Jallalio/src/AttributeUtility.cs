/*
 * Reflection shortcuts that read custom attributes from types, their assemblies and members. The
 * array forms cast the result of GetCustomAttributes to the requested attribute type, and the
 * single forms take the first match or null. The name and display helpers read the Value of
 * NameAttribute or DisplayAttribute.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Jallalio;

public static class AttributeUtility
{
    public static TAttribute[] GetAttributes<TAttribute>(this Type @this, bool inherit) where TAttribute : Attribute
    {
        return (TAttribute[]) @this.GetTypeInfo().GetCustomAttributes(typeof(TAttribute), inherit);
    }

    public static TAttribute GetAttribute<TAttribute>(this Type @this, bool inherit) where TAttribute : Attribute
    {
        return @this.GetAttributes<TAttribute>(inherit).FirstOrDefault();
    }

    public static TAttribute[] GetAssemblyAttributes<TAttribute>(this Type @this) where TAttribute : Attribute
    {
        return (TAttribute[]) @this.GetTypeInfo().Assembly.GetCustomAttributes(typeof(TAttribute));
    }

    public static TAttribute GetAssemblyAttribute<TAttribute>(this Type @this) where TAttribute : Attribute
    {
        return @this.GetAssemblyAttributes<TAttribute>().FirstOrDefault();
    }

    /// <summary>
    /// Unlike the Type overload, inherited attributes are never searched here.
    /// </summary>
    public static TAttribute[] GetAttributes<TAttribute>(this MemberInfo @this) where TAttribute : Attribute
    {
        return (TAttribute[]) @this.GetCustomAttributes(typeof(TAttribute), false);
    }

    public static TAttribute GetAttribute<TAttribute>(this MemberInfo @this) where TAttribute : Attribute
    {
        return @this.GetAttributes<TAttribute>().FirstOrDefault();
    }

    public static string ToName(this Type @this)
    {
        // Returns null when the type has no NameAttribute.
        return @this.GetTypeInfo()?.GetCustomAttribute<NameAttribute>(false)?.Value;
    }

    public static string ToDisplayValue(this Type @this)
    {
        // Falls back to the type's own Name both when the attribute is missing and when its Value
        // is null.
        return @this.GetTypeInfo()?.GetCustomAttribute<DisplayAttribute>(false)?.Value ?? @this.Name;
    }

    public static string ToDisplayValue(this Type @this, string fallback)
    {
        var attribute = @this.GetTypeInfo()?.GetCustomAttribute<DisplayAttribute>(false);
        // Only a missing attribute selects fallback; an attribute whose Value is null returns
        // null.
        return attribute == null ? fallback : attribute.Value;
    }
}
