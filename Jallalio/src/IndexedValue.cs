/*
 * Immutable index and value pair. IsDefault compares field by field with the default instance, so
 * index 0 holding a default value also counts as default.
 */
namespace Jallalio;

public readonly struct IndexedValue<T>(int index, T value)
{
    private static readonly IndexedValue<T> Default;

    public int Index { get; } = index;
    public T Value { get; } = value;

    public override string ToString()
    {
        return $"{(Index, Value)}";
    }

    public bool IsDefault => Default.Equals(this);
}
