/*
 * Factory methods that adapt synchronous actions, parameterless delegates and task-returning
 * delegates into Command<T> instances, using Void as the type argument where no parameter is
 * needed. Track wraps an existing ICommand so that each execution is traced before it runs, and
 * returns the wrapper paired with its name as a ContextCommand.
 */
using System.Windows.Input;

namespace Jallalio.Input;

public static class Command
{
    /// <summary>
    /// A synchronous action becomes a delegate that returns an already completed task. A
    /// Func&lt;bool&gt; predicate ignores the command parameter, and a null predicate always allows
    /// execution.
    /// </summary>
    public static IAsyncCommand Create(
        Action execute,
        Func<bool> canExecute = default) =>
        new Command<Void>(
            _ =>
            {
                execute();
                return Task.CompletedTask;
            },
            _ => canExecute?.Invoke() ?? true);

    public static IAsyncCommand Create(
        Action<Void> execute,
        Predicate<Void> canExecute = default) =>
        new Command<Void>(
            o =>
            {
                execute(o);
                return Task.CompletedTask;
            },
            canExecute);

    /// <summary>
    /// A null canExecute is passed on unchanged; the Command&lt;T&gt; constructor then treats it as
    /// always true.
    /// </summary>
    public static IAsyncCommand<T> Create<T>(
        Action<T> execute,
        Predicate<T> canExecute = default) =>
        new Command<T>(
            o =>
            {
                execute(o);
                return Task.CompletedTask;
            },
            canExecute);

    public static IAsyncCommand Create(
        Func<Task> execute,
        Func<bool> canExecute = default) =>
        new Command<Void>(
            _ => execute(),
            _ => canExecute?.Invoke() ?? true);

    public static IAsyncCommand Create(
        Func<Void, Task> execute,
        Predicate<Void> canExecute = default) =>
        new Command<Void>(
            execute,
            canExecute);

    public static IAsyncCommand<T> Create<T>(
        Func<T, Task> execute,
        Predicate<T> canExecute = default) =>
        new Command<T>(
            execute,
            canExecute);

    /// <summary>
    /// Only the argument order differs; this overload forwards to the one below.
    /// </summary>
    public static ContextCommand Track<TSource>(
        Action<Type, string> trace,
        string name,
        ICommand command) =>
        Track<TSource>(name, trace, command);

    public static ContextCommand Track<TSource>(
        string name,
        Action<Type, string> trace,
        ICommand command)
    {
        // The tracker forwards CanExecute to the wrapped command. Its execute delegate calls
        // command.Execute synchronously and then returns a completed task, so the tracker is
        // marked as executing only during that call.
        var tracker = new Command<object>(parameter =>
        {
            // A null name sends null to trace instead of a name combined with the parameter text.
            Safe.Invoke(() => trace(typeof(TSource), name is null ? null : StringUtility.Append(name, parameter?.ToString()?.Wrap('('))));
            command.Execute(parameter);
            return Void.Task;
        }, command.CanExecute);
        // Relays the wrapped command's CanExecuteChanged to the tracker's subscribers. This
        // handler gives the wrapped command a reference to the tracker for as long as it stays
        // subscribed.
        command.CanExecuteChanged += (sender, e) => tracker.NotifyCanExecuteChanged();
        return new(name, tracker);
    }
}
