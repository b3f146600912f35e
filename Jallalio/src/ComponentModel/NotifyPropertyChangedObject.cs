/*
 * Base class for objects that raise PropertyChanged. Every notification goes through the static
 * InvokeMainThread dispatcher, which all instances share; when it is unset, the handler is called
 * inline on the current thread.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Jallalio.ComponentModel;

public abstract class NotifyPropertyChangedObject : INotifyPropertyChanged
{
    public static Action<Action> InvokeMainThread { get; set; }

    private static Action<Action> Invoke => InvokeMainThread ?? (static o => o());

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// A null propertyName is sent as an empty string, which by INotifyPropertyChanged convention
    /// means every property changed.
    /// </summary>
    protected internal void NotifyPropertyChanged([CallerMemberName] string propertyName = null) =>
        PropertyChanged?.X(o =>
            Invoke(() =>
                o(this, new PropertyChangedEventArgs(propertyName ?? string.Empty))));

    protected NotifyPropertyChangedObject()
    {
    }
}
