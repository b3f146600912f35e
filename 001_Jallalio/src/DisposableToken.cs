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
        // This binds to the (value, start, stop) constructor, so the Func is stored as Value and
        // the dispose action runs when the token is created, not on Dispose.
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

    void IDisposable.Dispose()
    {
        // Value is disposed after the stop action whenever Value implements IDisposable.
        Dispose?.Invoke(Value);
        (Value as IDisposable)?.Dispose();
    }
}
