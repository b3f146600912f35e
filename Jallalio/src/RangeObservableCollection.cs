/*
 * Observable collection that adds many items while raising one collection change notification for
 * the whole batch instead of one per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Jallalio;

public class RangeObservableCollection<T> : ObservableCollection<T>
{
    private bool SupressEvents { get; set; }

    public void AddRange(IEnumerable<T> items)
    {
        SupressEvents = true;
        // Materialising once means the items are enumerated a single time and the event reports
        // the exact list that was added.
        List<T> itemList = items.ToList();
        foreach (T item in itemList)
            Add(item);
        SupressEvents = false;
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, itemList));
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
    {
        if (!SupressEvents)
            base.OnCollectionChanged(args);
    }
}
