/*
 * Observable collection whose change notifications can be paused, with one Reset notification
 * raised afterwards when anything changed during the pause.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Jallalio;

public class SupressableObservableCollection<T> : ObservableCollection<T>
{
    private bool _notificationSupressed;
    private bool _supressNotification;

    public bool SupressNotification
    {
        get => _supressNotification;
        set
        {
            _supressNotification = value;
            // A Reset is raised only when a change was swallowed while paused. Clearing the flag
            // with nothing pending stays silent.
            if (!_supressNotification && _notificationSupressed)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                _notificationSupressed = false;
            }
        }
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        // Records that a notification was dropped so turning suppression off can announce it.
        if (SupressNotification)
            _notificationSupressed = true;
        else
            base.OnCollectionChanged(e);
    }
}
