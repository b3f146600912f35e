/*
 * Usufruct.Init records an entry assembly only on its first call. Later calls keep that value.
 */
using System.Reflection;

namespace Jallalio;

public static class Usufruct
{
    internal static Assembly EntryAssembly { get; private set; }

    /// <summary>
    /// Prefers the assembly of the passed object's type. With a null object, the calling assembly
    /// is used.
    /// </summary>
    public static void Init(object @object) =>
        EntryAssembly = EntryAssembly
            ?? @object?.GetType()?.Assembly
            ?? Assembly.GetCallingAssembly()
            ;
}
