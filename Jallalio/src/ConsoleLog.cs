/*
 * Writes caller-tagged entries to standard output. Each method builds a CallerInfo from the
 * member, file and line the compiler supplies, FormatContent puts that before the optional
 * message, and the text goes through Indent with "# " before WriteLine. The exception overload
 * first hands its details to the TrackException hook, if one is set, and then appends a blank line
 * and the exception text.
 */
using System;
using System.Diagnostics;
using Jallalio.Diagnostics;
using CallerMemberName = System.Runtime.CompilerServices.CallerMemberNameAttribute;
using CallerFilePath = System.Runtime.CompilerServices.CallerFilePathAttribute;
using CallerLineNumber = System.Runtime.CompilerServices.CallerLineNumberAttribute;

namespace Jallalio;

public class ConsoleLog
{
    private static readonly object @lock = new object();

    private static Action<Exception, string, string, int> TrackException { get; set; }

    public static DateTime Launched { get; private set; }

    private static string FormatContent(string message, CallerInfo caller)
    {
        // A null message adds nothing, because the null-conditional call yields null and
        // interpolation renders null as empty.
        return $"{caller}{message?.X(o => "\n" + o.Indent("  "))}";
    }

    public static void Log(
        string message = null,
        [CallerMemberName] string caller = null,
        [CallerFilePath] string file = null,
        [CallerLineNumber] int line = 0
        )
    {
        var callerInfo = new CallerInfo(caller, file, line);

        System.Console.WriteLine(FormatContent(message, callerInfo).Indent("# "));
    }

    public static void Log(
        Exception e,
        string message = null,
        [CallerMemberName] string caller = null,
        [CallerFilePath] string file = null,
        [CallerLineNumber] int line = 0
        )
    {
        var callerInfo = new CallerInfo(caller, file, line);

        TrackException?.Invoke(e, caller, file, line);

        var content = FormatContent(message, callerInfo);

        System.Console.WriteLine(
            $"{content}{Environment.NewLine}{Environment.NewLine}{e}".Indent("# "));
    }

    /// <summary>
    /// The compiler drops calls to this method unless the calling build defines DEBUG.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Debug(
        string message = null,
        [CallerMemberName] string caller = null,
        [CallerFilePath] string file = null,
        [CallerLineNumber] int line = 0
        )
    {
        var callerInfo = new CallerInfo(caller, file, line);

        System.Console.WriteLine(FormatContent(message, callerInfo).Indent("# "));
    }

    private struct CallerInfo
    {
        public string Caller { get; set; }
        public string File { get; set; }
        public int Line { get; set; }

        public CallerInfo(string caller, string file, int line)
        {
            Caller = caller;
            File = file;
            Line = line;
        }

        public override string ToString()
        {
            // A null Caller gives an empty string. The file part keeps only the text after the
            // last backslash or slash, so both Windows and Unix paths reduce to a file name.
            return Caller?.Wrap("", File?.SubstringAfterLastAny(new[] { '\\', '/' })?.Append($":{Line}")?.Wrap(" (", ")") ?? "") ?? "";
        }
    }
}
