/*
 * Pairs a value with its position; Create numbers items from offset, so offset 1 gives 1, 2, 3.
 */
namespace Jallalio;

public class Indexed<T>(int index, T value)
{
	public int Index { get; } = index;

	public T Value { get; } = value;

	public static IEnumerable<Indexed<T>> Create(IEnumerable<T> values, int offset = 0) =>
		values.Select((o, i) => new Indexed<T>(offset + i, o));
}
