/*
 * Checks that commands skip execution while disabled or already running, that tracked commands
 * report each run, and that property objects raise PropertyChanged only on change. It also checks
 * that lazily loaded properties fill in, or hold a failure, in the background. Main-thread
 * marshalling is a static hook, so it is restored after use.
 */
using System.Windows.Input;
using Jallalio.ComponentModel;
using Jallalio.Input;

namespace Jallalio.CarWars.Tests.Library;

// commands and property-change objects
public class CommandTests
{
    [Fact]
    public async Task CommandsRunWhenEnabledAndNeverReenter()
    {
        var presses = 0;
        var enabled = false;
        var command = Command.Create(() => presses++, () => enabled);
        // The first execute is skipped while CanExecute is false, so presses reaches 1 only after
        // enabling.
        await command.ExecuteAsync();
        enabled = true;
        await command.ExecuteAsync();
        Assert.Equal(1, presses);

        var gate = new TaskCompletionSource();
        var changes = new List<bool>();
        IAsyncCommand<int> slow = null!;
        // The body awaits gate, so the command keeps running until SetResult.
        slow = Command.Create<int>(async o => { presses += o; await gate.Task; });
        slow.CanExecuteChanged += (_, _) => changes.Add(slow.CanExecute(1));
        var running = slow.ExecuteAsync(10);
        Assert.False(slow.CanExecute(1));
        // While the first run is busy, this call returns without running, so presses ends at 1 +
        // 10 = 11, not 111.
        await slow.ExecuteAsync(100);
        gate.SetResult();
        await running;
        Assert.Equal(11, presses);
        // CanExecuteChanged fires as the run starts (false) and as it ends (true).
        Assert.Equal(new[] { false, true }, changes);

        var failing = Command.Create(() => throw new InvalidOperationException());
        // The exception reaches the caller, and the command is executable again afterwards.
        await Assert.ThrowsAsync<InvalidOperationException>(() => failing.ExecuteAsync());
        Assert.True(failing.CanExecute(null));
    }

    [Fact]
    public void TrackedCommandsReportEachRun()
    {
        var traces = new List<string?>();
        var seen = new List<object?>();
        // Track wraps the command, reports the type and "name(parameter)" on each run, and pairs
        // the name with the wrapped command.
        KeyValuePair<string, ICommand> tracked = Command.Track<CommandTests>("fire", (type, name) => traces.Add($"{type.Name} {name}"), Command.Create<object?>(seen.Add));
        tracked.Value.Execute("left");
        Assert.Equal("fire", tracked.Key);
        Assert.Equal(new[] { "CommandTests fire(left)" }, traces);
        Assert.Equal(new object?[] { "left" }, seen);
    }

    [Fact]
    public async Task PropertiesNotifyOnlyOnChange()
    {
        var property = new P<int>();
        var names = new List<string?>();
        property.PropertyChanged += (_, e) => names.Add(e.PropertyName);
        property.Value = 5;
        // Assigning the same value again raises no event.
        property.Value = 5;
        Assert.Equal(new[] { "Value" }, names);

        var marshalled = 0;
        // While the hook is set, raising PropertyChanged goes through it; the finally clears it
        // again for later tests.
        NotifyPropertyChangedObject.InvokeMainThread = o => { marshalled++; o(); };
        try { property.Value = 6; }
        finally { NotifyPropertyChangedObject.InvokeMainThread = null!; }
        Assert.Equal(1, marshalled);

        var loaded = new TaskCompletionSource<string?>();
        using var looked = new ManualResetEventSlim();
        // The first Value read returns null and starts the loader in the background; the event
        // makes the loader wait until that null has been checked.
        var lazy = Prop.Create(() => { looked.Wait(); return "loaded"; });
        lazy.PropertyChanged += (_, e) => { if (e.PropertyName == "Value") loaded.TrySetResult(lazy.Value); };
        Assert.Null(lazy.Value);
        looked.Set();
        Assert.Equal("loaded", await loaded.Task);
        Assert.True(lazy.HasValue);
        lazy.SetRefresh(null);
        // Reset clears the loaded value, so HasValue is false again.
        lazy.Reset();
        Assert.False(lazy.HasValue);

        // After loading finishes (IsBusy back to false), reading Value rethrows the loader's
        // exception.
        var failing = Prop.Create<string>(() => Task.FromException<string>(new InvalidOperationException()));
        var idle = new TaskCompletionSource();
        failing.PropertyChanged += (_, e) => { if (e.PropertyName == "IsBusy" && !failing.IsBusy) idle.TrySetResult(); };
        Assert.Null(failing.Value);
        await idle.Task;
        Assert.Throws<InvalidOperationException>(() => failing.Value);
    }
}
