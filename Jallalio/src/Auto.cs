/*
 * Lazily created, resettable cached reference values, with one subclass for each
 * LazyThreadSafetyMode. The base class holds the factory and the cache, and subclasses decide how
 * GetCachedValue fills it. Null marks "not yet created", so a factory returning null runs again on
 * every access. ResetValue clears the cache so the next Value call builds a new instance.
 */
using System;
using System.Threading;

namespace Jallalio;

public static class Auto
{
    public static Auto<T> Create<T>(Func<T> valueFactory, LazyThreadSafetyMode safetyMode = LazyThreadSafetyMode.ExecutionAndPublication) where T : class
    {
        switch (safetyMode)
        {
        case LazyThreadSafetyMode.None:                     return new AutoLockNone<T>(valueFactory);
        case LazyThreadSafetyMode.PublicationOnly:          return new AutoLockPublicationOnly<T>(valueFactory);
        case LazyThreadSafetyMode.ExecutionAndPublication:  return new AutoLockExecutionAndPublication<T>(valueFactory);
        // Values outside the three defined modes throw.
        default: throw new NotImplementedException($"{nameof(LazyThreadSafetyMode)}.{safetyMode} not implemented.");
        }
    }

    public static Auto<T> Create<T, TSender>(TSender sender, Func<TSender, T> valueFactory, LazyThreadSafetyMode safetyMode = LazyThreadSafetyMode.ExecutionAndPublication) where T : class
    {
        switch (safetyMode)
        {
        // The sender is captured in a closure so the factory receives it each time it runs.
        case LazyThreadSafetyMode.None:                     return new AutoLockNone<T>(() => valueFactory(sender));
        case LazyThreadSafetyMode.PublicationOnly:          return new AutoLockPublicationOnly<T>(() => valueFactory(sender));
        case LazyThreadSafetyMode.ExecutionAndPublication:  return new AutoLockExecutionAndPublication<T>(() => valueFactory(sender));
        default: throw new NotImplementedException($"{nameof(LazyThreadSafetyMode)}.{safetyMode} not implemented.");
        }
    }
}

public abstract class Auto<T> where T : class
{
    private T _cachedValue;
    private Func<T> _valueFactory;

    internal Auto(Func<T> valueFactory)
    {
        _valueFactory = valueFactory;
    }

    /// <summary>
    /// Lets an Auto&lt;T&gt; be passed where T is expected, which creates the value on first use.
    /// </summary>
    public static implicit operator T(Auto<T> value)
    {
        return value.Value;
    }

    protected abstract T    GetCachedValue();
    protected abstract void ResetCachedValue();

    private  Func<T> ValueFactory           => _valueFactory;

    protected              T CreateValue()  => ValueFactory();
    protected              T CachedValue { get => _cachedValue; set => _cachedValue = value; }
    public                 T Value          => GetCachedValue();
    /// <summary>
    /// Reports whether a value is cached without running the factory.
    /// </summary>
    public                 bool HasValue    => CachedValue != null;

    public void ResetValue()
    {
        ResetCachedValue();
    }
}

public sealed class AutoLockNone<T> : Auto<T> where T : class
{
    internal AutoLockNone(Func<T> valueFactory) : base(valueFactory)
    {
    }

    protected sealed override T GetCachedValue()
    {
        // Performs no synchronisation, so concurrent first reads can each run the factory.
        return CachedValue ?? (CachedValue = CreateValue());
    }

    protected sealed override void ResetCachedValue()
    {
        CachedValue = default;
    }
}

public abstract class AutoLock<T> : Auto<T> where T : class
{
    private readonly object _lock;

    internal AutoLock(Func<T> valueFactory) : base(valueFactory)
    {
        _lock = new object();
    }

    protected sealed override void ResetCachedValue()
    {
        lock (Lock)
            CachedValue = null;
    }

    protected              object Lock   => _lock;
}

public sealed class AutoLockPublicationOnly<T> : AutoLock<T> where T : class
{
    internal AutoLockPublicationOnly(Func<T> valueFactory) : base(valueFactory)
    {
    }

    /// <summary>
    /// The factory runs outside the lock, so racing threads may each create a value. Each caller
    /// returns its own result, and the cache keeps whichever write came last.
    /// </summary>
    protected sealed override T GetCachedValue()
    {
        var result = CachedValue;
        if (result == null)
        {
            result = CreateValue();
            lock (Lock) CachedValue = result;
        }
        return result;
    }
}

public sealed class AutoLockExecutionAndPublication<T> : AutoLock<T> where T : class
{
    internal AutoLockExecutionAndPublication(Func<T> valueFactory) : base(valueFactory)
    {
    }

    protected sealed override T GetCachedValue()
    {
        var result = CachedValue;
        if (result == null)
        {
            // Checks the cache again inside the lock so only the first thread to enter runs the
            // factory, and later entrants reuse its result.
            lock (Lock) CachedValue = result = CachedValue ?? CreateValue();
        }
        return result;
    }
}
