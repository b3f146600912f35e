/*
 * Builds a debug string from the runtime type's full name and, for enumerables, a header plus one
 * tab-indented line per element. A null input gives an empty string.
 */
using System.Collections;
using System.Text;

namespace Jallalio.Diagnostics;

public static class Inspector
{
    public static string ToString<T>(T o)
    {
        if (o == null)
        {
            return string.Empty;
        }

        var result = new StringBuilder(o.GetType().FullName);

        // A string is enumerable too, so each of its characters gets its own line.
        if (o is IEnumerable enumerable)
        {
            result.AppendLine();
            result.Append("\t(IEnumerable) this:");

            foreach (var e in enumerable)
            {
                result.AppendLine();
                result.Append("\t\t");
                result.Append(e);
            }
        }

        return result.ToString();
    }
}
