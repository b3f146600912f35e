/*
 * Extends ICommand with a parameterless ExecuteAsync that returns a Task to await.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace Jallalio.Input;

public interface IAsyncCommand : ICommand
{
    Task ExecuteAsync();
}
