/*
 * Asynchronous command that blocks re-entry with an _isExecuting flag. ExecuteAsync checks
 * CanExecute, sets the flag and raises CanExecuteChanged before awaiting the delegate, then clears
 * the flag and raises the event again in finally. As a result, bound controls turn disabled while
 * the command runs. The non-generic ICommand members cast their object parameter to T, so a null
 * parameter becomes default(T).
 */
using System.Diagnostics;
using System.Windows.Input;

namespace Jallalio.Input;

public class Command<T> : IAsyncCommand<T>
{
    private readonly Func<T, Task> _execute;
    private readonly Predicate<T> _canExecute;
    private bool _isExecuting;

    public event EventHandler CanExecuteChanged;

    public Command(
        Func<T, Task> execute,
        Predicate<T> canExecute)
    {
        ArgumentNullException.ThrowIfNull(execute);
        _execute = execute;
        // A null predicate is replaced by one that always returns true, so _canExecute is never
        // null.
        _canExecute = parameter => (canExecute ?? (_ => true)).Invoke(parameter);
    }

    bool ICommand.CanExecute(object parameter) =>
        CanExecute((T)(parameter ?? default(T)));

    async void ICommand.Execute(object parameter) =>
        await ExecuteAsync((T)(parameter ?? default(T)));

    async Task IAsyncCommand.ExecuteAsync() =>
        await ExecuteAsync();

    [DebuggerStepThrough]
    public bool CanExecute(T parameter)
    {
        try
        {
            // Returns false while a run is in progress. It also returns false if the predicate
            // throws.
            return !_isExecuting && _canExecute(parameter);
        }
        catch (Exception)
        {
            return false;
        }
    }

    public async Task ExecuteAsync(T parameter = default)
    {
        // When CanExecute is false, the method returns a completed task without running anything
        // or raising events.
        if (CanExecute(parameter))
            try
            {
                _isExecuting = true;
                NotifyCanExecuteChanged();
                await _execute(parameter);
            }
            catch (Exception)
            {
                // Exceptions from execute are rethrown, so the returned task fails with them.
                Debugger.Break();
                throw;
            }
            finally
            {
                _isExecuting = false;
                NotifyCanExecuteChanged();
            }
    }

    internal void NotifyCanExecuteChanged() =>
        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
