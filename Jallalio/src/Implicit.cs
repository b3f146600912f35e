/*
 * Wraps a value that can only be read back through the implicit conversion to T.
 */
namespace Jallalio;

public class Implicit<T>
{
	public Implicit(T value) => this.Value = value;
	private T Value { get; }

	public static implicit operator T(Implicit<T> @this) =>
		@this.Value;
}
