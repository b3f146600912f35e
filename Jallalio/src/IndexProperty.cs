/*
 * Turns a function into an object with an indexer, so obj[x] calls the function; Create infers
 * both type arguments.
 */
namespace Jallalio;

public static class IndexProperty
{
	public static IndexProperty<T, TResult> Create<T, TResult>(Func<T, TResult> get) =>
		new(get);
}

public class IndexProperty<T, TResult>(Func<T, TResult> get)
{
	private Func<T, TResult> Get { get; } = get;

	public TResult this[T value] => this.Get(value);
}
