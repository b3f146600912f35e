/*
 * SmartCache forwards each call to a WeakReferenceConcurrentDictionary held in Cache.
 * SortedObservableCollection ignores the requested index and places each inserted item by
 * comparing it with the items already present.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Jallalio
{
	public class SmartCache<TKey, TValue>
		where TValue : class
	{
		public bool Exists(TKey key)
			=> Cache.Exists(key);


		public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory)
			=> Cache.GetOrAdd(key, valueFactory);


		/// <summary>
		/// Adapts a parameterless factory by ignoring the key.
		/// </summary>
		public TValue GetOrAdd(TKey key, Func<TValue> valueFactory)
			=> Cache.GetOrAdd(key, _ => valueFactory());


		public bool TryRemove(TKey key)
			=> Cache.TryRemove(key, out _);


		public bool TryGetValue(TKey key, out TValue? value)
			=> Cache.TryGetValue(key, out value);


		/// <summary>
		/// A missing key gives null.
		/// </summary>
		public TValue? GetOrDefault(TKey key)
			=> TryGetValue(key, out var value) ? value! : default;


		public void TryAdd(TKey key, TValue value)
			=> Cache.TryAdd(key, value);


		public TValue this[TKey key]
		{ get => Cache[key]; set => Cache[key] = value; }

		public void Clear()
			=> Cache.Clear();


		public int Count => Cache.Count;

		private IReferenceConcurrentDictionary<TKey, TValue> Cache { get; } = new WeakReferenceConcurrentDictionary<TKey, TValue>();
	}

	public class SortedObservableCollection<T> : ObservableCollection<T>
		where T : IComparable
	{
		public SortedObservableCollection() : base()
		{
		}

		public SortedObservableCollection(IEnumerable<T> collection) : base(collection)
		{
		}

		protected override void InsertItem(int index, T item)
		{
			// Inserts the item before the first larger one, so 4 inserted into 1,3,5 lands at
			// index 2. An equal item leaves the method with nothing inserted.
			for (var i = 0; i < Count; i++)
			{
				switch (Math.Sign(this[i].CompareTo(item)))
				{
					case -1:
						// continue on
						break;

					case 0:
						new InvalidOperationException($"Cannot insert duplicate item ({item}) in {nameof(SortedObservableCollection<T>)}.");
						return;

					case 1:
						base.InsertItem(i, item);
						return;
				}
			}
			// If it were not inserted above, this will end up always returning the last value, which is the greatest.
			base.InsertItem(Count, item);
		}
	}
}
