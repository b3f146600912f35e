/*
 * Debug-only helpers whose calls, arguments included, are left out of builds that do not define
 * DEBUG; BreakIf pauses only when its condition holds and a debugger is attached.
 */
using System.Diagnostics;

namespace Jallalio;

public static class DebugUtility
{
    [Conditional("DEBUG")]
    [DebuggerHidden()]
    [DebuggerNonUserCode]
    [DebuggerStepThrough]
    public static void BreakIf(bool condition, string message = null)
    {
        if (!(condition && Debugger.IsAttached)) {
            return;
        }
        Debugger.Break();
    }

    [Conditional("DEBUG")]
    public static void DebugDump(this IEnumerable<string> @this)
    {
    }
}
