/*
 * Extension helpers for collections, dictionaries and sequences: printing, keyed updates, in-place
 * reordering and reloading of observable collections, paced background loading, random picks and
 * shuffles, get-or-add, ranges, index searches and order-free equality. The class holds no fields,
 * so every call works only on what is passed in. Sort finds each item's position with FirstIndex.
 * Both LoadChunks overloads feed items through the private Do pacer. RandomValue and Shuffle take
 * their numbers from Static<Random>.Do.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Jallalio
{
    public static class CollectionUtility
    {
        #region ToDiagnosticString

        /// <summary>
        /// Writes "Count: n" and then one item per line. An item whose text is null prints as
        /// &lt;NULL&gt;, and a null collection gives an empty count with no item lines.
        /// </summary>
        public static string ToDiagnosticString<T>(this ICollection<T> @this, Func<T, string>? itemToString = null)
        {
            itemToString ??= o => o?.ToString();
            return $"Count: {@this?.Count}{Environment.NewLine}{string.Join(Environment.NewLine, @this?.Select(o => itemToString?.Invoke(o) ?? "<NULL>") ?? Enumerable.Empty<string>())}";
        }

        #endregion

        #region Update

        public static void Update<TKey, TValue>(this IDictionary<TKey, TValue> @this, IEnumerable<TKey> keys, Func<TValue, TValue> update, TValue @default = default!)
        {
            foreach (var key in keys)
            {
                @this[key] = update(@this.TryGetValue(key, out var value) ? value : @default!);
            }
        }

        #endregion

        #region Reset

        /// <summary>
        /// The collection is cleared before items is read. Items built lazily over this same
        /// collection therefore yield nothing, and a null items just empties it.
        /// </summary>
        public static void Reset<T>(this ICollection<T> @this, IEnumerable<T>? items)
        {
            @this.Clear();
            if (items != null)
            {
                foreach (var item in items)
                {
                    @this.Add(item);
                }
            }
        }

        #endregion

        #region Sort

        /// <summary>
        /// Reorders with Move calls instead of clearing and re-adding. OrderBy is stable, so items
        /// with equal keys keep their relative order. At step i, the index found in the tail is an
        /// offset from i, which is why i is added back.
        /// </summary>
        public static void Sort<TSource, TKey>(this ObservableCollection<TSource> @this, Func<TSource, TKey> keySelector)
        {
            var sortedItems = @this.OrderBy(keySelector).ToList();
            for (int i = 0; i < sortedItems.Count; i++)
            {
                // The search starts at i, so an equal item already placed before i stays there.
                // It rescans the list for every item, so the cost is quadratic in the count.
                @this.Move(@this.Skip(i).FirstIndex(o => EqualityComparer<TSource>.Default.Equals(o, sortedItems[i])) + i, i);
            }
        }

        #endregion

        #region LoadChunks

        /// <summary>
        /// Returns at once, before any item is added. The factory and the enumeration run on a
        /// thread-pool thread, and each Add is posted to the SynchronizationContext captured here,
        /// so the collection is only changed on the calling context. Without a context, as in a
        /// console app, each Add is made on the thread-pool thread.
        /// </summary>
        public static void LoadChunks<T>(this ObservableCollection<T> @this, Func<IEnumerable<T>> items, CancellationToken cancellationToken = default)
        {
            // The context must be read here on the caller's thread, because inside Task.Run the
            // current context is the thread pool's.
            var context = SynchronizationContext.Current;
            Task.Run(async () => await items().Do((item) =>
            {
                if (context is null) @this.Add(item);
                else context.Post((_) =>
                {
                    @this.Add(item);
                }, null);
            }, cancellationToken: cancellationToken), cancellationToken);
        }

        /// <summary>
        /// Works like the factory overload, except the sequence is built by the caller. A lazy
        /// sequence is still enumerated on the thread-pool thread.
        /// </summary>
        public static void LoadChunks<T>(this ObservableCollection<T> @this, IEnumerable<T> items, CancellationToken cancellationToken = default)
        {
            var context = SynchronizationContext.Current;
            // The started task is not kept, so the caller cannot await completion or see an
            // exception. Cancellation is the only way to stop the load.
            Task.Run(async () => await items.Do((item) =>
            {
                if (context is null) @this.Add(item);
                else context.Post((_) =>
                {
                    @this.Add(item);
                }, null);
            }, cancellationToken: cancellationToken), cancellationToken);
        }

        /// <summary>
        /// Runs action on each item, yielding before every item and pausing after every chunkSize
        /// items. The pause grows by a tenth of delay per chunk: with the defaults, the pauses
        /// after items 4, 8 and 40 are 44, 48 and 80 ms.
        /// </summary>
        private static async Task Do<T>(this IEnumerable<T> @this, Action<T> action, int chunkSize = 4, int delay = 40, CancellationToken cancellationToken = default)
        {
            await Task.Yield();
            if (cancellationToken.IsCancellationRequested) { return; }
            var i = 0;
            foreach (var item in @this)
            {
                await Task.Yield();
                if (cancellationToken.IsCancellationRequested) { break; }
                action(item);
                if (++i % chunkSize == 0)
                {
                    await Task.Yield();
                    if (cancellationToken.IsCancellationRequested) { break; }
                    // Cancellation seen at the checks above ends quietly, but cancellation during
                    // this delay ends the task with a TaskCanceledException.
                    await Task.Delay(delay + (delay * (i / chunkSize) / 10), cancellationToken);
                }
            }
        }

        #endregion

        #region RandomValue

        /// <summary>
        /// Next(Count) gives an index from 0 to Count - 1, which is reached with Skip. On an empty
        /// collection, Next(0) returns 0 and FirstOrDefault gives default.
        /// </summary>
        public static T? RandomValue<T>(this ICollection<T> @this)
        {
            return Static<Random>.Do(o => o.Next(@this.Count)) is int index ? @this.Skip(index).FirstOrDefault() : default;
        }

        #endregion

        #region GetValueOrNull

        /// <summary>
        /// Returns null only for a missing key, so a stored value such as 0 stays distinct from
        /// absence.
        /// </summary>
        public static TValue? GetValueOrNull<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> @this, TKey key) where TValue : struct => @this.TryGetValue(key, out var value) ? value : null;

        #endregion

        #region GetOrAdd

        /// <summary>
        /// The factory runs only when the key is missing. Its result is stored even when it is
        /// null, and a null factory stores default.
        /// </summary>
        public static TValue? GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> @this, TKey key, Func<TKey, TValue?>? valueFactory)
        {
            if (!@this.TryGetValue(key, out var value))
            {
                @this.TryAdd(key, value = valueFactory != null ? valueFactory(key) : default);
            }
            return value;
        }

        public static TValue? GetOrAdd<TKey, TValue, TResult>(this IDictionary<TKey, TValue> @this, TKey key, Func<TResult?> valueFactory) where TResult : TValue => GetOrAdd(@this, key, _ => (TValue?)(object?)valueFactory());

        /// <summary>
        /// Other code may add the key while the factory is awaited. TryAdd then keeps that entry,
        /// and this call still returns the value it produced.
        /// </summary>
        public static async Task<TValue?> GetOrAdd<TKey, TValue, TResult>(this IDictionary<TKey, TValue> @this, TKey key, Func<Task<TResult?>> valueFactory) where TResult : TValue
        {
            if (!@this.TryGetValue(key, out var value))
            {
                @this.TryAdd(key, value = valueFactory != null ? (TValue?)(object?)await valueFactory() : default);
            }
            return value;
        }

        public static TValue? GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> @this, TKey key, TValue value) => GetOrAdd(@this, key, () => value);

        /// <summary>
        /// A new TValue is built on every call and is dropped when the key already exists.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> @this, TKey key) where TValue : new() => GetOrAdd(@this, key, new TValue())!;

        #endregion

        #region Shuffle

        private static int GetNextRandom(int minValue, int maxValue) => Static<Random>.Do(o => o.Next(minValue, maxValue));

        /// <summary>
        /// Deferred: the source is read only when enumeration starts, and each enumeration buffers
        /// it again and draws a new order.
        /// </summary>
        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> @this)
        {
            return @this.FisherYatesDurstenfeldShuffleIterator(GetNextRandom);
        }

        /// <summary>
        /// At step i, j is drawn from i to Count - 1 and buffer[j] is yielded. Then buffer[i] is
        /// copied into slot j, so the items not yet yielded sit at i + 1 onward. For [a, b, c] with
        /// j = 2, c is yielded and the buffer becomes [a, b, a].
        /// </summary>
        private static IEnumerable<T> FisherYatesDurstenfeldShuffleIterator<T>(this IEnumerable<T> @this, Func<int, int, int> getNextRandom)
        {
            var buffer = @this.ToList();

            for (int i = 0; i < buffer.Count; i++)
            {
                var j = getNextRandom(i, buffer.Count);
                yield return buffer[j];

                buffer[j] = buffer[i];
            }
        }

        private static IEnumerable<T> OrderByRandomNextShuffleIterator<T>(this IEnumerable<T> @this, Func<int> getNextRandom) => @this.Select(o => (Index: getNextRandom(), Value: o)).OrderBy(o => o.Index).Select(o => o.Value);

        #endregion

        /// <summary>
        /// Yields start and then each step result while the value stays at or above start and below
        /// end, so end is excluded. From 0.0 to 1.0 with x =&gt; x + 0.25, it gives 0, 0.25, 0.5
        /// and 0.75. A step that leaves the value unchanged never ends.
        /// </summary>
        public static IEnumerable<T> To<T>(this T start, T end, Func<T, T> step) where T : IComparable<T>
        {
            if (start.CompareTo(end) > 0)
            {
                throw new ArgumentException("Invalid range specified.");
            }

            for (var value = start; value.CompareTo(start) >= 0 && value.CompareTo(end) < 0; value = step(value))
            {
                yield return value;
            }
        }

        /// <summary>
        /// Counts one by one from start toward end, excluding end, in either direction. 1.To(4)
        /// gives 1, 2, 3; 4.To(1) builds 2..4 and reverses it to 4, 3, 2; equal bounds give
        /// nothing.
        /// </summary>
        public static IEnumerable<int> To(this int start, int end)
        {
            var range = Enumerable.Range(Math.Min(start, end + 1), Math.Abs(end - start));
            return start < end ? range : range.Reverse();
        }

        /// <summary>
        /// Stops reading at the first match, and returns -1 when nothing matches.
        /// </summary>
        public static int FirstIndex<T>(this IEnumerable<T> @this, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var item in @this)
            {
                if (predicate(item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Uses default equality through Contains, checking every value for each item. Positions
        /// come back in ascending order.
        /// </summary>
        public static IEnumerable<int> IndexesOfAny<T>(this IEnumerable<T> @this, params T[] values)
        {
            return @this.Select((o, i) => values.Contains(o) ? i : -1).Where(o => o >= 0);
        }

        public static IEnumerable<int> IndexesWhere<T>(this IEnumerable<T> @this, Func<T, bool> predicate)
        {
            return @this.Select((o, i) => (o, i)).Where(o => predicate(o.o)).Select(o => o.i);
        }

        public static int LastIndex<T>(this IEnumerable<T> @this, Func<T, bool> predicate)
        {
            var index = -1;
            var total = 0;
            foreach (var item in @this)
            {
                if (predicate(item))
                {
                    index = total;
                }
                total++;
            }
            return index;
        }

        /// <summary>
        /// Compares as multisets, meaning the same items with the same counts in any order. Two
        /// nulls are equal, and one null against a collection is not.
        /// </summary>
        public static bool UnorderedEquals<T>(this ICollection<T>? a, ICollection<T>? b, IEqualityComparer<T>? comparer = null)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }

            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (a.Count != b.Count)
            {
                return false;
            }

            // A null comparer gives the dictionary its default equality. Nulls are counted
            // separately because a Dictionary key can't be null.
            var itemTypeOccurrenceCountMap = new Dictionary<T, int>(comparer);
            var nullCount = 0;

            foreach (var item in a)
            {
                if (item != null)
                {
                    if (itemTypeOccurrenceCountMap.TryGetValue(item, out var count))
                    {
                        itemTypeOccurrenceCountMap[item] = count + 1;
                    }
                    else
                    {
                        itemTypeOccurrenceCountMap.Add(item, 1);
                    }
                }
                else
                {
                    nullCount++;
                }
            }

            // Each item of b uses up one count from a, so a missing key or a spent count means b
            // has more of that item. For a = x, x, y and b = x, y, y, the second y finds y at 0
            // and returns false.
            foreach (var item in b)
            {
                if (item != null)
                {
                    if (itemTypeOccurrenceCountMap.TryGetValue(item, out var count))
                    {
                        if (count == 0)
                        {
                            return false;
                        }
                        itemTypeOccurrenceCountMap[item] = count - 1;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (nullCount == 0)
                    {
                        return false;
                    }
                    nullCount--;
                }
            }

            if (nullCount != 0)
            {
                return false;
            }

            foreach (var count in itemTypeOccurrenceCountMap.Values)
            {
                if (count != 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
