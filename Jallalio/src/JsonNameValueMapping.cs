/*
 * Builds, once per enum type in the static constructor, a two-way map between enum members and
 * their JSON names. A member's name comes from its JsonPropertyNameAttribute if present, otherwise
 * from the member name.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace Jallalio;

internal static class JsonNameValueMapping<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)]
	TEnum> where TEnum : struct, Enum
{
	// Constants & Statics
	static JsonNameValueMapping()
	{
		(Names, Values) = CreateLookups();
	}

	public static IReadOnlyDictionary<TEnum, string> Names { get; }

	public static IReadOnlyDictionary<string, TEnum> Values { get; }

	private static (IReadOnlyDictionary<TEnum, string>, IReadOnlyDictionary<string, TEnum>) CreateLookups()
	{
		var names = new Dictionary<TEnum, string>();
		// The reverse map ignores case, so a lookup of "ACTIVE" finds a member named "active".
		var values = new Dictionary<string, TEnum>(StringComparer.OrdinalIgnoreCase);
		// Dictionary.Add requires every name to be unique, and in the reverse map that uniqueness
		// ignores case.
		foreach (var value in Enum.GetValues<TEnum>())
		{
			var name = GetAttributeName(typeof(TEnum), value);
			names.Add(value, name);
			values.Add(name, value);
		}

		return (names, values);
	}

	/// <summary>
	/// Finds the member by its name, reads its first JsonPropertyNameAttribute, and returns the
	/// member name if there is none.
	/// </summary>
	private static string GetAttributeName(
		[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors |
		                            DynamicallyAccessedMemberTypes.PublicMethods |
		                            DynamicallyAccessedMemberTypes.PublicFields |
		                            DynamicallyAccessedMemberTypes.PublicNestedTypes |
		                            DynamicallyAccessedMemberTypes.PublicProperties |
		                            DynamicallyAccessedMemberTypes.PublicEvents)]
		Type type, TEnum value) =>
		type.GetMember(value.ToString()).First().GetCustomAttributes(typeof(JsonPropertyNameAttribute), false)
			.Cast<JsonPropertyNameAttribute>().FirstOrDefault()?.Name ?? value.ToString();
}
