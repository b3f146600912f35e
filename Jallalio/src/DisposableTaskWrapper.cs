/*
 * Pairs a reference with an async cleanup delegate. The init overload awaits init before wrapping,
 * so an init failure faults the returned task and leaves nothing to dispose.
 */
namespace Jallalio;

public static class DisposableTaskWrapper
{
    public static DisposableTaskWrapper<T> CreateDisposable<T>(this T @this, Func<T, Task> cleanup)
        where T : class
    {
        return new DisposableTaskWrapper<T>(@this, cleanup);
    }

    public static async Task<DisposableTaskWrapper<T>> CreateDisposable<T>(this T @this, Func<T, Task> init, Func<T, Task> cleanup)
        where T : class
    {
        await init(@this);
        return new DisposableTaskWrapper<T>(@this, cleanup);
    }
}

public struct DisposableTaskWrapper<T> : IDisposable
    where T : class
{
    public T Value { get; }
    private Func<T, Task> Predispose { get; }

    internal DisposableTaskWrapper(T value, Func<T, Task> predispose)
    {
        Value = value;
        Predispose = predispose;
    }

    ///
    /// Ordering: cleanup -> value.dispose 
    /// Async: returns before cleanup finished.
    ///
    public async void Dispose()
    {
        // Value is disposed only after the cleanup task completes. Because Dispose is async void,
        // an exception from cleanup goes to the synchronization context and never reaches the
        // caller.
        await (Predispose?.Invoke(Value) ?? Void.Task);
        (Value as IDisposable)?.Dispose();
        GC.SuppressFinalize(this);
    }
}
