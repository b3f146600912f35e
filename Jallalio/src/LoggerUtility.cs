/*
 * Extension methods on ILogger that write one entry tagged with the calling member, file name and
 * line number, all supplied by the compiler through the caller-info attributes. Each method passes
 * the full source path through X with Path.GetFileName, so only the part after the last directory
 * separator reaches the log. LogDuration does not log at once: it hands DiagnosticsTimer a
 * callback that logs the measured duration and returns that timer.
 */
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Jallalio.Diagnostics;

namespace Jallalio;

public static class LoggerUtility
{

	/// <summary>
	/// Any positional argument after the required ones must convert to Void, so caller, file and
	/// line are left for the compiler to fill.
	/// </summary>
	public static void LogCaller(this ILogger @this, LogLevel logLevel, Exception e, Void _ = default, [CallerMemberName] string? caller = null, [CallerFilePath] string? file = null, [CallerLineNumber] int line = default)
	{
		@this.Log(logLevel, e, "{caller} [{file}:{line}]", caller, file?.X(Path.GetFileName), line);
	}
	public static void LogCaller(this ILogger @this, LogLevel logLevel, Void _ = default, [CallerMemberName] string? caller = null, [CallerFilePath] string? file = null, [CallerLineNumber] int line = default)
	{
		@this.Log(logLevel, "{caller} [{file}:{line}]", caller, file?.X(Path.GetFileName), line);
	}
	public static void LogCaller(this ILogger @this, LogLevel logLevel, string message, Void _ = default, [CallerMemberName] string? caller = null, [CallerFilePath] string? file = null, [CallerLineNumber] int line = default)
	{
		@this.Log(logLevel, "{caller}: {message} [{file}:{line}]", caller, message, file?.X(Path.GetFileName), line);
	}

	public static void LogHeader(this ILogger @this, LogLevel logLevel, string header, Void _ = default, [CallerMemberName] string? caller = null, [CallerFilePath] string? file = null, [CallerLineNumber] int line = default)
	{
		@this.Log(logLevel, "{caller} [{file}:{line}]\n###\n### {header}\n###", caller, file?.X(Path.GetFileName), line, header);
	}

	public static IDisposable LogDuration(this ILogger @this, LogLevel logLevel, string message, Void _ = default, [CallerMemberName] string? caller = null, [CallerFilePath] string? file = null, [CallerLineNumber] int line = default)
	{
		return new DiagnosticsTimer(duration =>
		{
			// The cast to int drops the fraction of a millisecond, so 12.9 ms is logged as 12.
			@this.Log(logLevel, "{caller}: {message} /{duration}ms/ [{file}:{line}]", caller, message, (int)duration.TotalMilliseconds, file?.X(Path.GetFileName), line);
		});
	}
}
