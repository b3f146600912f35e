/*
 * Checks the logging extensions against a list-backed ILogger, and EventSource tracing through an
 * EventListener. It also covers the exception helpers, console-colour mappings, console logging,
 * the object inspector and the timer. Expected caller line numbers come from Line(), which is
 * called on the same source line as the code under test.
 */
using System.Diagnostics.Tracing;
using Jallalio.Diagnostics;
using Microsoft.Extensions.Logging;

namespace Jallalio.CarWars.Tests.Library;

// diagnostics, logging and console
public class DiagnosticsTests
{
    /// <summary>
    /// Test logger that keeps each formatted entry, prefixed with its level.
    /// </summary>
    private class Logger : List<string>, ILogger
    {
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter) =>
            Add($"{logLevel} {formatter(state, exception)}");
    }

    private class Listener : EventListener
    {
        public List<EventWrittenEventArgs> Events { get; } = new();
        protected override void OnEventWritten(EventWrittenEventArgs eventData) => Events.Add(eventData);
    }

    [Fact]
    public void LoggerWritesCallerFileAndLine()
    {
        var logger = new Logger();
        // Line() sits on the same source line as LogCaller, so it returns the line that the log
        // entry names.
        logger.LogCaller(LogLevel.Warning, "low fuel"); var line = Line();
        // LogDuration writes its entry with the elapsed milliseconds when disposed.
        using (logger.LogDuration(LogLevel.Debug, "turn"))
            Thread.Sleep(2);
        logger.LogHeader(LogLevel.Information, "Round 1");
        Assert.Equal($"Warning LoggerWritesCallerFileAndLine: low fuel [DiagnosticsTests.cs:{line}]", logger[0]);
        Assert.Matches(@"^Debug LoggerWritesCallerFileAndLine: turn /\d+ms/ \[DiagnosticsTests.cs:\d+\]$", logger[1]);
        Assert.EndsWith("\n###\n### Round 1\n###", logger[2]);

        using var source = new DefaultEventSource();
        using var listener = new Listener();
        // Verbose enables every level, so Trace's event with id 1 reaches the listener with a
        // single string payload: five digits, a space and the message.
        listener.EnableEvents(source, EventLevel.Verbose);
        source.Trace("low fuel");
        var traced = Assert.Single(listener.Events, o => o.EventId == 1);
        Assert.Matches(@"^\d{5} low fuel$", Assert.IsType<string>(Assert.Single(traced.Payload!)));
    }

    [Fact]
    public void ExceptionsConsoleAndInspector()
    {
        var inner = new IOException("disk");
        var error = new InvalidOperationException("first\nlast", inner).SetErrorCode(7).SetData("car", "Nomad");
        // GetSimpleMessage keeps the last line; a blank message falls back to the type name split
        // into words.
        Assert.Equal("last", error.GetSimpleMessage());
        Assert.Equal("Invalid Operation Exception", new InvalidOperationException(" ").GetSimpleMessage());
        Assert.Equal(7, error.GetErrorCode());
        // Data stored by hand under "ErrorCodeKey" does not produce an error code here.
        Assert.Null(new Exception().SetData("ErrorCodeKey", "x").GetErrorCode());
        Assert.Equal("Nomad", new Exception().CopyDataFrom(error).Data["car"]);
        // InnerExceptions(true) yields the chain below the outer exception, not the outer one
        // itself.
        Assert.Equal(new Exception[] { inner }, error.InnerExceptions(true));
        var captured = Record.Exception(Fail)!;
        // Rethrow keeps the original stack trace, so Fail still appears in it.
        Assert.Contains(nameof(Fail), Assert.Throws<IOException>(captured.Rethrow).StackTrace);

        foreach (var color in Enum.GetValues<ConsoleColor>())
        {
            // Applying either mapping twice returns the same colour, for every console colour.
            Assert.Equal(color, color.ToOpposite().ToOpposite());
            Assert.Equal(color, color.ToComplementary().ToComplementary());
        }
        Assert.Equal(ConsoleColor.White, ConsoleColor.DarkBlue.ToTextForegroundColor());

        var output = new StringWriter();
        var previous = Console.Out;
        Console.SetOut(output);
        var line = 0;
        // ConsoleLog.Log heads its output with "# method (file:line)" and indents each message
        // line with "#   ".
        try { ConsoleLog.Log("one\ntwo"); line = Line(); }
        finally { Console.SetOut(previous); }
        Assert.Equal($"# ExceptionsConsoleAndInspector (DiagnosticsTests.cs:{line})\n#   one\n#   two", output.ToString().TrimEnd());

        // Inspector writes the type name, then the enumerable items, one tab deeper per level.
        Assert.Equal("System.Int32[]\n\t(IEnumerable) this:\n\t\t1\n\t\t2", Inspector.ToString(new[] { 1, 2 }).ReplaceLineEndings("\n"));
        TimeSpan? elapsed = null;
        // The timer hands the elapsed time to the callback on dispose, even for an empty block.
        using (new DiagnosticsTimer(o => elapsed = o)) { }
        Assert.NotNull(elapsed);
    }

    /// <summary>
    /// CallerLineNumber fills in the caller's line when no argument is given.
    /// </summary>
    private static int Line([System.Runtime.CompilerServices.CallerLineNumber] int line = 0) => line;

    private static void Fail() => throw new IOException();
}
