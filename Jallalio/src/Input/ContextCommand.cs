/*
 * Pairs a command with a display name. The implicit conversion lets it be used wherever a
 * KeyValuePair<string, ICommand> is expected.
 */
using System.Windows.Input;

namespace Jallalio.Input;

public readonly struct ContextCommand
{
    public string Name { get; }
    public ICommand Command { get; }

    public ContextCommand(string name, ICommand command) =>
        (Name, Command) = (name, command);

    public static implicit operator KeyValuePair<string, ICommand>(ContextCommand @this) =>
        new(@this.Name, @this.Command);
}
