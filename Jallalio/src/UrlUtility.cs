/*
 * Helpers that pull the query pairs, the fragment and the non-empty path segments out of a Uri.
 * Each of them uses Uri members that throw InvalidOperationException for a relative Uri.
 */
using System.Text.RegularExpressions;

namespace Jallalio;

public static class UrlUtility
{
    /// <summary>
    /// Matches key=value pairs that follow '?', '&amp;' or '|'. A pair with no '=' or with an empty
    /// value does not match and is skipped.
    /// </summary>
    private static readonly Regex Regex = new("[?|&]([^?|^&]+)=([^?|^&]+)");

    /// <summary>
    /// Example: "/p?a=1&amp;b=x%20y" yields a and b, each passed through UnescapeUriDataString. A
    /// repeated key makes Add throw ArgumentException.
    /// </summary>
    public static IReadOnlyDictionary<string, string> ParseQueryString(this Uri @this)
    {
        var result = new Dictionary<string, string>();
        for (var match = Regex.Match(@this.PathAndQuery);
             match.Success;
             match = match.NextMatch())
            result.Add(
                StringUtility.UnescapeUriDataString(match.Groups[1].Value),
                StringUtility.UnescapeUriDataString(match.Groups[2].Value));
        return result;
    }

    public static string GetFragment(this Uri @this) =>
        @this.Fragment?.SubstringAfter('#') switch
        {
            { } fragment => StringUtility.UnescapeUriDataString(fragment),
            _ => default
        };

    /// <summary>
    /// Example: "/a/b/" has the segments "/", "a/" and "b/", and the result is ["a", "b"].
    /// </summary>
    public static string[] GetSegments(this Uri @this) =>
        @this.Segments
            .Select(o => o?.Trim('/'))
            .Where(o => !string.IsNullOrWhiteSpace(o))
            .ToArray();
}
