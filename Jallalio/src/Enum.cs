/*
 * Builds attribute lookups for each enum type once, in the static constructor. It reflects the
 * declared members, reads the Order, Display, Name, Key and Color attributes of each distinct
 * value, and stores read-only tables. OrderedValues is the shared sort the other tables follow,
 * and Order is derived from it on first access.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Jallalio;

///
/// Convenience class for enumerating type info for
/// convertible enums that implement custom attributes
///
public static class Enum<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TEnum>
    where TEnum : struct, Enum
{
    ///
    /// All enumeration values using Order from the Order attribute and then the enumeration value.
    ///
    public static IReadOnlyList<TEnum> OrderedValues { get; }

    ///
    /// Lazily built backing for Order
    ///
    private static Lazy<IReadOnlyDictionary<TEnum, int>> OrderCache { get; }
    public static IReadOnlyDictionary<TEnum, int> Order => OrderCache.Value;

    /// 
    /// Enumeration keyed attributes
    ///
    public static IReadOnlyDictionary<TEnum, string> Display { get; }
    public static IReadOnlyDictionary<TEnum, string> Name { get; }
    public static IReadOnlyDictionary<TEnum, string> Key { get; }
    public static IReadOnlyDictionary<TEnum, string> Color { get; }

    static Enum()
    {
           var members = typeof(TEnum).GetTypeInfo().DeclaredMembers.ToDictionary(o => o.Name);

        // Distinct collapses aliases that share one underlying value. The member is found by the
        // name ToString returns, so only that alias's attributes are read.
        var attributes = Enum.GetValues<TEnum>().Distinct().ToDictionary(o => o, o => members[o.ToString()].X(oo => new
        {
            OrderAttribute = oo.GetAttribute<OrderAttribute>(),
            DisplayAttribute = oo.GetAttribute<DisplayAttribute>(),
            NameAttribute = oo.GetAttribute<NameAttribute>(),
            KeyAttribute = oo.GetAttribute<KeyAttribute>(),
            ColorAttribute = oo.GetAttribute<ColorAttribute>()
        }));

        // A missing Order counts as 0, and ties fall back to the enum value. For example, A=0 with
        // Order 5, B=1 unmarked and C=2 with Order -1 sort as C, B, A, so Order maps C to 0, B to
        // 1 and A to 2.
        OrderedValues = attributes.Keys.OrderBy(o => attributes[o].OrderAttribute?.Order ?? 0).ThenBy(o => o).ToArray();
        OrderCache = new Lazy<IReadOnlyDictionary<TEnum, int>>(() => OrderedValues.Indexed().ToDictionary(o => o.Value, o => o.Index));
        // Values without the attribute are left out, so indexing this table with one of them
        // throws KeyNotFoundException.
        Display = OrderedValues.Where(o => attributes[o].DisplayAttribute != null).ToDictionary(o => o, o => attributes[o].DisplayAttribute?.Value);
        Name = OrderedValues.Where(o => attributes[o].NameAttribute != null).ToDictionary(o => o, o => attributes[o].NameAttribute?.Value);
        Key = OrderedValues.Where(o => attributes[o].KeyAttribute != null).ToDictionary(o => o, o => attributes[o].KeyAttribute?.Value);
        Color = OrderedValues.Where(o => attributes[o].ColorAttribute != null).ToDictionary(o => o, o => attributes[o].ColorAttribute?.Value);
    }
}
