/*
 * Contract for a sequence that has a current Value and can step forward or back.
 */
namespace Jallalio;

public interface ISequence<T>
{
    T Value { get; }

    T Next();

    T Previous();
}
