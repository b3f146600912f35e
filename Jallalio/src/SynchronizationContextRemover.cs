/*
 * Awaitable that runs the rest of an async method without a SynchronizationContext. If no context
 * is set, IsCompleted is true and execution continues synchronously. Otherwise the continuation
 * runs inline with the context cleared, and the original context is restored afterwards.
 */
using System.Runtime.CompilerServices;

namespace Jallalio;

public struct SynchronizationContextRemover : INotifyCompletion
{
    public bool IsCompleted =>
        SynchronizationContext.Current is null;

    void INotifyCompletion.OnCompleted(Action continuation)
    {
        var original = SynchronizationContext.Current;
        try
        {
            SynchronizationContext.SetSynchronizationContext(default);
            continuation();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(original);
        }
    }

    public SynchronizationContextRemover GetAwaiter() =>
        this;

    public void GetResult()
    {
    }
}
