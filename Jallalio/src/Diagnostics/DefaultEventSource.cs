using System.Diagnostics.Tracing;

namespace Jallalio.Diagnostics;

public class DefaultEventSource : EventSource
{
    [Event(1, Message = "{0}")]
    public void Trace(string message)
    {
        // Skipping when disabled avoids advancing the shared sequence for events nobody receives.
        if (IsEnabled())
        {
            // The sequence is advanced before its value is read, so the first traced event carries
            // the number after the initial value. It is written into the one declared parameter,
            // as five digits before the message.
            WriteEvent(1, string.Format("{0:D5} {1}", Static<Sequence.Int64, DefaultEventSource>.Instance.With(o =>
            {
                o.Next();
            }).Value, message));
        }
    }
}
