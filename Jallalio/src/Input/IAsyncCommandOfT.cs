/*
 * Adds an ExecuteAsync overload that takes a contravariant parameter of type T.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace Jallalio.Input;

public interface IAsyncCommand<in T> : IAsyncCommand, ICommand
{
    Task ExecuteAsync(T parameter);
}
