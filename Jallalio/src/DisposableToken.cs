namespace Jallalio;

public static class DisposableToken
{
    ///
    /// It's recommended to use the specialized named methods.
    ///
    public static IDisposable Create<T>(T value, Action<T> dispose)
    {
        // Only the stop action is set, so nothing runs at creation.
        return new DisposableToken<T>(value, stop: dispose);
    }

    ///
    /// It's recommended to use the specialized named methods.
    ///
    public static IDisposable Create<T>(T value, Action<T> start = null, Action<T> stop = null)
    {
        return new DisposableToken<T>(value, start: start, stop: stop);
    }

    public static IDisposable Create<T>(Func<T> create = null, Action<T> dispose = null)
    {
        // The value is created at once; the dispose action runs on Dispose.
        return new DisposableToken<T>(create, dispose);
    }
}

public partial struct DisposableToken<T> : IDisposable
{
    private T Value { get; }
    private Action<T> Dispose { get; }

    internal DisposableToken(T value, Action<T> start = null, Action<T> stop = null)
    {
        Dispose = stop;
        Value = value;
        // Start runs inside construction, so a throwing start yields no token and stop never runs.
        start?.Invoke(value);
    }

    internal DisposableToken(Func<T> create, Action<T> dispose) : this(create(), stop: dispose) { }

    void IDisposable.Dispose()
    {
        // Value is disposed after the stop action whenever Value implements IDisposable.
        Dispose?.Invoke(Value);
        (Value as IDisposable)?.Dispose();
    }
}
