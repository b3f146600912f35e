/*
 * Disposable scope markers whose members do no work: Default and Message return the default value,
 * Dispose and Print are empty, and Timer returns null.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Jallalio.Diagnostics;

public struct Indent : IDisposable
{
    private Indent(string message)
    {
    }

    private static Indent Create()
    {
        return default;
    }

    public static Indent Default => Create();

    public static Indent Message(string message = null,
        [CallerMemberName] string caller = null,
        [CallerFilePath] string file = null,
        [CallerLineNumber] int line = 0)
    {
        return default;
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Calls to Print are dropped from builds that do not define DEBUG.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Print(string message)
    {
    }

    [Conditional("DEBUG")]
    public static void Print(object o)
    {
    }

    /// <summary>
    /// A using statement accepts the null this returns and skips disposal.
    /// </summary>
    public static IDisposable Timer(string message)
    {
        return null;
    }
}
