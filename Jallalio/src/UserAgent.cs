using System.Reflection;
using System.Runtime.InteropServices;

namespace Jallalio;

public static class UserAgent
{
    static UserAgent()
    {
        static string product(Assembly assembly) =>
            null
            ?? Safe.Invoke(() => assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product)
            ?? Safe.Invoke(() => assembly.FullName.Split(',').First())
            ;

        static string version(Assembly assembly) =>
            null
            ?? Safe.Invoke(() => assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion)
            ?? Safe.Invoke(() => assembly.GetName().Version?.ToString())
            ?? "0.0.0.0"
            ;

        static string join(IEnumerable<string> values) =>
            string.Join("; ", values?.Where(o => o is not null));

        var entry = Assembly.GetEntryAssembly();
        Product = product(entry);
        Version = version(entry);
        // A comment that is empty or all whitespace becomes null, so String has no empty "()".
        Comment = join(EnumerateComments(entry))?.NullIfWhitespace()?.Wrap('(', ')');
        // Must run after Product and Version are set, because ProductVersion reads both. With a
        // null Comment, the trailing space is trimmed and the result is just "Product/Version".
        String = $"{ProductVersion} {Comment}".TrimEnd();
    }

    internal static IEnumerable<string> EnumerateComments(Assembly assembly)
    {
        yield return Safe.Invoke(() => assembly.GetCustomAttribute<AssemblyConfigurationAttribute>()?.Configuration);
        yield return Safe.Invoke(() => RuntimeInformation.RuntimeIdentifier);
        yield return Safe.Invoke(() => RuntimeInformation.FrameworkDescription);
    }

    public static string String { get; }
    public static string Product { get; }
    public static string Version { get; }
    public static string Comment { get; }

    public static string ProductVersion =>
        Product + '/' + Version;
}
