/*
 * Times a scope: construction starts a stopwatch, and Dispose stops it and passes the elapsed time
 * to the callback.
 */
using System;
using System.Diagnostics;

namespace Jallalio.Diagnostics;

public struct DiagnosticsTimer : IDisposable
{
    private readonly Action<TimeSpan> Complete;
    private readonly Stopwatch Stopwatch;

    public DiagnosticsTimer(Action<TimeSpan> complete)
    {
        Complete = complete;
        Stopwatch = Stopwatch.StartNew();
    }

    public void Dispose()
    {
        // A default-constructed timer has no stopwatch, so disposing it does nothing.
        if (Stopwatch != null)
        {
            Stopwatch.Stop();

            Complete?.Invoke(Stopwatch.Elapsed);
        }
    }
}
