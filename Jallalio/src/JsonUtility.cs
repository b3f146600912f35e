/*
 * Newtonsoft.Json helpers that read typed values from JToken trees and serialize objects to and
 * from JSON. Named getters read a property by key. The OrNull getters check the token type or
 * return null. ToJson and FromJson share one settings object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Jallalio;

public static class JsonUtility
{
	public static JObject GetNamedObject(this JToken @this, string name) { return @this.Value<JObject>(name); }

	public static double GetNamedNumber(this JToken @this, string name) { return @this.Value<double>(name); }

	public static JObject GetObject(this JToken @this) { return @this.Value<JObject>(); }

	public static string GetString(this JToken @this) { return @this.Value<string>(); }

	public static JArray GetNamedArray(this JToken @this, string name, JArray fallback = null) =>
		@this.Value<JArray>(name) ?? fallback;

	public static KeyValuePair<string, JToken> ToKeyValuePair(this JProperty @this) => new(@this.Name, @this.Value);

	public static JObject GetNamedObjectOrNull(this JToken @this, string name)
	{
		return @this.Value<JObject>(name);
	}

	public static string GetNamedStringOrNull(this JToken @this, string name)
	{
		return @this.Value<string>(name);
	}

	/// <summary>
	/// A missing or null property becomes NaN instead of a number.
	/// </summary>
	public static double GetNamedNumberOrNaN(this JToken @this, string name)
	{
		return @this.Value<double?>(name) ?? double.NaN;
	}

	public static JArray GetNamedArrayOrNull(this JToken @this, string name)
	{
		return @this.Value<JArray>(name);
	}

	/// <summary>
	/// The token type is checked first, so a number or object yields null instead of being
	/// converted.
	/// </summary>
	public static string GetStringOrNull(this JToken @this)
	{
		return @this.Type is JTokenType.String ? @this.Value<string>() : null;
	}

	public static JArray GetArrayOrNull(this JToken @this)
	{
		return @this.Type is JTokenType.Array ? @this.Value<JArray>() : null;
	}

	public static JObject GetObjectOrNull(this JToken @this)
	{
		return @this.Type is JTokenType.Object ? @this.Value<JObject>() : null;
	}

	/// <summary>
	/// Null properties are left out of the output.
	/// </summary>
	private static JsonSerializerSettings JsonSerializerSettings { get; } = new()
	{
		NullValueHandling = NullValueHandling.Ignore
	};

	public static string ToJson<T>(this T @this, bool indented)
	{
		return JsonConvert.SerializeObject(@this, indented ? Formatting.Indented : Formatting.None,
			JsonSerializerSettings);
	}

	public static string ToJson<T>(this T @this) => @this.ToJson(false);

	public static string ToJsonIndented<T>(this T @this) => @this.ToJson(true);

	public static T FromJson<T>(this string @this, Func<string, T> fallback = null)
	{
		return JsonConvert.DeserializeObject<T>(@this, JsonSerializerSettings);
	}

	public static JToken ToJToken(this string @this)
	{
		return JToken.Parse(@this);
	}

	/// <summary>
	/// Writes one line per key, as the key passed through ToLiteral, then " : " and its values as a
	/// JSON array, all inside braces; a null sequence is written as null.
	/// </summary>
	public static string ToPrettyString(this IReadOnlyDictionary<string, IEnumerable<string>> @this) =>
		$"{{{System.Environment.NewLine}{string.Join($",{System.Environment.NewLine}", @this.Select(o => $"  {o.Key.ToLiteral()} : {string.Join(", ", new[] { o.Value?.ToArray().ToJson() ?? "null" })}"))}{System.Environment.NewLine}}}";
}
