namespace Jallalio;

public static class Locked
{
	/// <summary>
	///     Creates an instance of Locked{T}, with T inferred from the given value.func
	/// </summary>
	public static Locked<T> Create<T>(Func<T> value) where T : class =>
		new(value());

	/// <summary>
	///     Creates an instance of Locked{T}, with T inferred from the given value.
	/// </summary>
	public static Locked<T> Create<T>(T value) where T : class =>
		new(value);

	/// <summary>
	///     Creates an instance of Locked{T} with a value, where T is inferred from the default constructor.
	/// </summary>
	public static Locked<T> Create<T>() where T : class, new() =>
		new(new T());
}

/// <summary>
///     Exposed as calls to:
///     void WithLock(Action{T})
///     and:
///     TResult WithLock{TResult}(Func{T, TResult})
///     which serialize access to the encapsulated value.
/// </summary>
public sealed class Locked<T> where T : class
{
	/// <summary>
	/// A private lock object, so outside code cannot lock on the same instance.
	/// </summary>
	private readonly object @lock = new();

	internal Locked(T value) => this.Value = value;

	private T Value { get; }

	/// <summary>
	///     Applies the given function to the encapsulated value, with thread locking.
	/// </summary>
	public TResult WithLock<TResult>(Func<T, TResult> method)
	{
		// The result is returned under the lock, but the value itself may escape through it and
		// then be used without locking.
		lock (this.@lock)
		{
			return method(this.Value);
		}
	}

	/// <summary>
	///     Applies the given action to the encapsulated value, with thread locking.
	/// </summary>
	public void WithLock(Action<T> method)
	{
		lock (this.@lock)
		{
			method(this.Value);
		}
	}
}
