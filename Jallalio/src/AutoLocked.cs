/*
 * One lazily created Locked<T> per type T, shared process-wide; both WithLock overloads forward
 * the delegate to its WithLock.
 */
using System;

namespace Jallalio;

public static class AutoLocked<T> where T : class, new()
{
    public static Auto<Locked<T>> Instance { get; } = Auto.Create(Locked.Create<T>);

    public static TResult WithLock<TResult>(Func<T, TResult> method)
    {
        return Instance.Value.WithLock(method);
    }

    public static void WithLock(Action<T> method)
    {
        Instance.Value.WithLock(method);
    }
}
