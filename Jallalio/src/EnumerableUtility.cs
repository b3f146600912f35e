/*
 * LINQ-style extensions for indexing, pairing and differencing sequences, walking chains and trees
 * produced by a selector, and building collections. Most are lazy iterators, so they run only when
 * enumerated, and some enumerate their source more than once. EnumerateValuePairs splits text into
 * tokens and feeds them to Pairs.
 */
using System.Collections.ObjectModel;

namespace Jallalio;

public static class EnumerableUtility
{
	public static IEnumerable<IndexedValue<T>> Indexed<T>(this IEnumerable<T> @this) =>
		@this.Select((o, i) => new IndexedValue<T>(i, o));

	/// <summary>
	/// The source is buffered first to learn the count, so each item gets i / count: four items
	/// give 0, 0.25, 0.5 and 0.75, and 1.0 is never reached.
	/// </summary>
	public static IEnumerable<KeyValuePair<T, double>> ToProgress<T>(this IEnumerable<T> @this)
	{
		var values = @this.ToList();
		for (var i = 0; i < values.Count; i++)
			yield return new KeyValuePair<T, double>(values[i], (double)i / values.Count);
	}

	/// <summary>
	/// Items at even positions become keys and the following odd items become their values; a
	/// trailing unpaired item is dropped.
	/// </summary>
	public static IEnumerable<KeyValuePair<T, T>> Pairs<T>(this IEnumerable<T> @this)
	{
		var prev = default(T)!;
		foreach (var item in @this.Select((Value, Index) => new { Value, Index }))
			if (item.Index % 2 == 0)
				prev = item.Value;
			else
				yield return new KeyValuePair<T, T>(prev, item.Value);
	}

	/// <summary>
	/// For "a = 1, b = 2", splitting on " = " gives "a", "1, b" and "2". Each middle part is cut at
	/// its last ", " into a value and the next key, giving a, 1, b, 2, which Pairs turns into (a,
	/// 1) and (b, 2).
	/// </summary>
	public static IEnumerable<KeyValuePair<string, string>> EnumerateValuePairs(this string @this)
	{
		var items = @this.Split(new[] { " = " }, StringSplitOptions.RemoveEmptyEntries);
		return items.Select((o, index) =>
		{
			// The last part holds only a value, so it is never split.
			if (index >= items.Length - 1)
				return new[] { o };
			var i = o.LastIndexOf(", ");
			return i <= 0 ? new[] { o } : [o[..i], o[(i + 2)..]];
		}).SelectMany(o => o).Pairs();
	}

	/// <summary>
	/// Numbering happens after reversing, so the last item gets 0; reversing back keeps the
	/// original order, so [x, y, z] prints 2) x, 1) y, 0) z.
	/// </summary>
	public static string DisplayStack<T, TOut>(this IEnumerable<T> stack, Func<T, TOut> display) =>
		Environment.NewLine + string.Join(Environment.NewLine, stack.Reverse().Select((o, i) => $"  {i}) {display(o)}")
			.Reverse()) + Environment.NewLine;

	public static HashSet<T> ToHashSet<T>(this IEnumerable<T> @this, IEqualityComparer<T>? comparer = null) =>
		new(@this, comparer);

	public static Queue<T> ToQueue<T>(this IEnumerable<T> @this) =>
		new(@this);

	public static IEnumerable<KeyValuePair<TKey, TValue>> ToRepeatedKeys<TKey, TValue>(
		this IDictionary<TKey, TValue[]> @this)
	{
		foreach (var pair in @this)
		{
			foreach (var e in pair.Value)
				yield return new KeyValuePair<TKey, TValue>(pair.Key, e);
		}
	}

	/// <summary>
	/// Each output is fed back as prev for the next step, so this is a running fold that emits
	/// every partial result, starting from seed.
	/// </summary>
	public static IEnumerable<T> Delta<T>(this IEnumerable<T> @this, Func<T, T, T> delta, T seed)
	{
		var prev = seed;
		foreach (var current in @this)
			yield return prev = delta(prev, current);
	}

	/// <summary>
	/// Compares each element with its predecessor and keeps only results at or above minimum. Any,
	/// First and Skip each enumerate the source separately.
	/// </summary>
	public static IEnumerable<TDelta> DeltaRange<T, TDelta>(this IEnumerable<T> @this, Func<T, T, TDelta> delta,
		TDelta minimum) where T : IComparable<T> where TDelta : IComparable<TDelta>
	{
		if (@this.Any())
		{
			var start = @this.First();
			foreach (var end in @this.Skip(1))
			{
				var result = delta(start, end);
				if (result.CompareTo(minimum) >= 0)
					yield return result;
				start = end;
			}
		}
	}

	/// <summary>
	/// Unlike DeltaRange, the first delta is taken against seed, and every result is emitted.
	/// </summary>
	public static IEnumerable<TDelta> Deltas<T, TDelta>(this IEnumerable<T> @this, Func<T, T, TDelta> delta, T seed)
	{
		var start = seed;
		foreach (var end in @this)
		{
			yield return delta(start, end);
			start = end;
		}
	}

	public static IEnumerable<T> EmptyIf<T>(this IEnumerable<T> @this, Predicate<IEnumerable<T>> predicate) =>
		predicate(@this) ? Enumerable.Empty<T>() : @this;

	public static IEnumerable<T> Project<T>(this T @this, Func<T, T> select)
	{
		// Follows the chain from select(@this) until select returns null; the start value itself
		// is never yielded.
		for (var value = select(@this); value != null; value = select(value))
			yield return value;
	}

	/// <summary>
	/// The item that satisfies the predicate is still yielded before stopping.
	/// </summary>
	public static IEnumerable<T> TakeUntil<T>(this IEnumerable<T> @this, Func<T, bool> predicate)
	{
		foreach (var value in @this)
		{
			yield return value;
			if (predicate(value))
				yield break;
		}
	}

	public static IEnumerable<T> While<T>(this T @this, Func<T, T> select, Func<T, bool> @while)
	{
		while (@while(@this = select(@this)))
		{
			yield return @this;
		}
	}

	public static IEnumerable<TElement> ProjectWhile<T, TElement>(this T @this, Func<T, TElement> select,
		Func<TElement, bool> @while)
	{
		var element = select(@this);
		while (@while(element))
		{
			yield return element;
			element = select(@this);
		}
	}

	/// <summary>
	/// Yields at least one value, because until is tested only after the first step, and iteration
	/// continues while until returns true.
	/// </summary>
	public static IEnumerable<T> Until<T>(this T @this, Func<T, T> select, Func<T, bool> until)
	{
		var @while = true;
		while (@while)
		{
			yield return @this = select(@this);
			@while = until(@this);
		}
	}

	/// <summary>
	/// Walks next links until until matches, returning that object or null when the chain ends
	/// first.
	/// </summary>
	public static T? Until<T>(this T? @this, Func<T, bool> until, Func<T, T?> next) where T : class
	{
		T? self;
		for (self = @this; self is not null && !until(self); self = next(self))
		{
		}

		return self;
	}

	public static IEnumerable<T> Flatten<T>(this T @this, Func<T, IEnumerable<T>> selector,
		bool useDelayedRecusion = false) =>
		new[] { @this }.Flatten(selector, useDelayedRecusion);

	/// <summary>
	/// By default each item is followed by its whole subtree, depth first. With useDelayedRecusion,
	/// only this top level is emitted first, then each item's subtree. The nested calls use the
	/// default order.
	/// </summary>
	public static IEnumerable<T> Flatten<T>(this IEnumerable<T>? @this, Func<T, IEnumerable<T>> selector,
		bool useDelayedRecusion = false)
	{
		if (@this != null)
		{
			foreach (var item in @this)
			{
				yield return item;
				if (!useDelayedRecusion)
					foreach (var child in selector(item).Flatten(selector))
						yield return child;
			}

			if (useDelayedRecusion)
				foreach (var item in @this)
				foreach (var child in selector(item).Flatten(selector))
					yield return child;
		}
	}

	public static IEnumerable<T> Concat<T>(this IEnumerable<T> @this, params IEnumerable<T>?[]? values)
	{
		IEnumerable<T> result = @this;
		if (values != null)
			foreach (var value in values)
				if (value != null)
					result = Enumerable.Concat(result, value);
		return result;
	}

	/// <summary>
	/// This appends bare items, not sequences, and a null source stays null.
	/// </summary>
	public static IEnumerable<T> Concat<T>(this IEnumerable<T>? @this, params T?[]? values)
	{
		IEnumerable<T>? result = @this;
		if (result != null && values != null)
			result = Enumerable.Concat(result, values!);
		return result!;
	}

	/// <summary>
	/// Groups by key and keeps the first item of each group, so a later duplicate never replaces an
	/// earlier one.
	/// </summary>
	public static IEnumerable<T> ToDistinct<T, TKey>(this IEnumerable<T> @this, Func<T, TKey> keySelector,
		IEqualityComparer<TKey>? comparer = null) =>
		@this.GroupBy(keySelector, comparer ??
		                           EqualityComparer<TKey>.Default)
			.Select(g => g.First());

	public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> @this)
	{
		var collection = new ObservableCollection<T>();
		foreach (var element in @this)
			collection.Add(element);
		return collection;
	}

	public static string ToDiagnosticString(this string[] @this) =>
		string.Join(" ", @this.Select((a, i) => $"{i}) \"{a}\""));
}
