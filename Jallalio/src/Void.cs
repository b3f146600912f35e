/*
 * Unit value for generic slots that need no data. The Func adapters turn actions into functions
 * returning default, and Task and Disposable are ready-made no-op values.
 */
using System.Diagnostics.CodeAnalysis;

namespace Jallalio;

public readonly struct Void : IDisposable
{
    public static readonly Void Value;

    public static void Action()
    {
    }

    [SuppressMessage("Design", "RCS1163:Unused parameter.")]
    public static Func<Void> Func(Action value) =>
        () =>
        {
            value();
            return default;
        };

    [SuppressMessage("Design", "RCS1163:Unused parameter.")]
    public static Func<T, Void> Func<T>(Action<T> value) =>
        o =>
        {
            value(o);
            return default;
        };

    public static Task Task => global::System.Threading.Tasks.Task.CompletedTask;
    public static IDisposable Disposable => Value;

    [SuppressMessage("Design", "RCS1163:Unused parameter.")]
    public static IEnumerable<Void> Repeat(int count) =>
        Enumerable.Repeat(default(Void), count);

    void IDisposable.Dispose() =>
        GC.SuppressFinalize(this);
}
