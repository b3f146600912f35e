/*
 * Synchronous counterpart: Dispose runs the cleanup action first and then disposes the value if it
 * implements IDisposable, so the action still sees an undisposed object.
 */
namespace Jallalio;

public static class DisposableWrapper
{
    public static DisposableWrapper<T> CreateDisposable<T>(this T @this, Action<T> cleanup)
        where T : class
    {
        return new DisposableWrapper<T>(@this, cleanup);
    }
}

public struct DisposableWrapper<T> : IDisposable
    where T : class
{
    public T Value { get; }
    private Action<T> Predispose { get; }

    internal DisposableWrapper(T value, Action<T> predispose)
    {
        Value = value;
        Predispose = predispose;
    }

    ///
    /// Ordering: cleanup -> value.dispose 
    /// 
    public void Dispose()
    {
        Predispose?.Invoke(Value);
        (Value as IDisposable)?.Dispose();
        GC.SuppressFinalize(this);
    }
}
