/*
 * Reflection helpers that walk a type's base-class chain, unwrap array and Nullable element types,
 * format readable generic type names, and map keyed subtypes found in a type's own assembly.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Jallalio;

public static class TypeUtility
{
    /// <summary>
    /// Yields the type itself first and then each base class, ending at object. An interface yields
    /// only itself, because its BaseType is null.
    /// </summary>
    public static IEnumerable<Type> EnumerateInheritance(this Type @this)
    {
        for (var type = @this;
             type is not null;
             type = type.GetTypeInfo().BaseType)
            yield return type;
    }

    public static bool IsAssignableFrom(this Type @this, Type type) =>
        @this.GetTypeInfo().IsAssignableFrom(type.GetTypeInfo());

    public static bool IsEnum(this Type @this) =>
        @this.GetTypeInfo().IsEnum;

    /// <summary>
    /// Unwraps one array level and then Nullable: int?[] gives int, and int[][] gives int[]. Any
    /// other type is returned unchanged.
    /// </summary>
    public static Type GetElementType(Type type)
    {
        var typeToTest = type.IsArray
            ? type.GetElementType()
            : type;
        var underlying = Nullable.GetUnderlyingType(typeToTest);
        if (underlying is not null)
            typeToTest = underlying;
        return typeToTest;
    }

    /// <summary>
    /// Example: Dictionary&lt;string, List&lt;int&gt;&gt; becomes "Dictionary&lt;String,
    /// List&lt;Int32&gt;&gt;". A non-generic or open generic type has no GenericTypeArguments, so
    /// its raw Name or FullName is returned.
    /// </summary>
    public static string ToFriendlyTypeName(this Type @this, bool includeNamespace = false)
    {
        if (@this.GenericTypeArguments is not { } arguments || ArrayUtility.IsEmpty(arguments))
            return includeNamespace
                ? @this.FullName
                : @this.Name;
        var builder = new StringBuilder();
        if (includeNamespace)
        {
            builder.Append(@this.Namespace);
            builder.Append('.');
        }

        // The regex strips the arity suffix, turning "Dictionary`2" into "Dictionary".
        builder.AppendFormat("{0}<", Regex.Replace(@this.Name, @"\`\d+$", string.Empty));
        foreach (var argument in arguments)
            builder.AppendFormat("{0}, ", argument.ToFriendlyTypeName(includeNamespace));
        // Removes the trailing ", " that the loop leaves after the last argument.
        builder.Remove(builder.Length - 2, 2);
        builder.Append(">");
        return builder.ToString();
    }

    /// <summary>
    /// Includes the type itself if it is keyed. ToDictionary throws ArgumentException if two types
    /// carry the same key.
    /// </summary>
    [RequiresUnreferencedCode("Calls GetTypes()")]
    public static IReadOnlyDictionary<string, Type> DiscoverKeyTypes(this Type @this) =>
        @this.Assembly.GetTypes()
            .Where(o => @this.IsAssignableFrom(o))
            .Select(o => new
                { Key = o.GetAttribute<KeyAttribute>()?.Value, Type = o })
            .Where(o => o.Key is not null)
            .ToDictionary(o => o.Key, o => o.Type);
}
