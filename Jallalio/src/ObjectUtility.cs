/*
 * Small stateless extension helpers for chaining: passing a value through an action or function,
 * swapping it for another value, null or default when a predicate holds, filtering nulls, weak
 * references, comparisons and bounds, and turning Try-pattern methods into expressions. Each works
 * only on its arguments.
 */
using System.Diagnostics.CodeAnalysis;

namespace Jallalio;

public static class ObjectUtility
{
	/// <summary>
	/// Copies the value into variable and returns it unchanged, so an intermediate result can be
	/// captured in the middle of a chain.
	/// </summary>
	public static T Assign<T, TVariable>(this T @this, out TVariable variable) where T : TVariable
	{
		variable = @this;
		return @this;
	}
	public static T Invoke<T>(this T @this, Action<T> action)
	{
		ArgumentNullException.ThrowIfNull(action);
		action(@this);
		return @this;
	}

	/// <summary>
	/// X comes in three forms: run an action, ignore the receiver and return value, or map the
	/// receiver through a function, which is how LoggerUtility applies Path.GetFileName.
	/// </summary>
	public static void X<T>(this T @this, Action<T> method)
	{
		method(@this);
	}
	public static TValue X<T, TValue>(this T @this, TValue value) where T : class
	{
		return value;
	}
	public static TResult X<T, TResult>(this T @this, Func<T, TResult> method)
	{
		return method(@this);
	}

	public static T With<T>(this T @this, Action<T> action) where T : class
	{
		action(@this);
		return @this;
	}
	public static T If<T>(this T @this, Predicate<T> predicate, T value)
	{
		return predicate(@this) ? value : @this;
	}
	/// <summary>
	/// The struct form widens to T?, so value may be null.
	/// </summary>
	public static T? If<T>(this T @this, Predicate<T> predicate, T? value) where T : struct
	{
		return predicate(@this) ? value : (T?)@this;
	}

	public static T DefaultIf<T>(this T @this, Predicate<T> predicate)
	{
		return predicate(@this) ? default : @this;
	}
	public static T? NullIf<T>(this T @this, Predicate<T> predicate) where T : class
	{
		return predicate(@this) ? default : @this;
	}
	public static T? NullIfValue<T>(this T @this, Predicate<T> predicate) where T : struct
	{
		return predicate(@this) ? default(T?) : @this;
	}
	public static T? NullIfDefault<T>(this T @this) where T : struct
	{
		return EqualityComparer<T>.Default.Equals(@this, default) ? default(T?) : @this;
	}

	public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T?> @this) where T : class
	{
		return @this.Where(o => o is not null).Cast<T>();
	}

	public static WeakReference<T> ToWeakReference<T>(this T @this) where T : class
	{
		return new(@this);
	}
	public static T? ToTarget<T>(this WeakReference<T> @this) where T : class
	{
		return @this.TryGetTarget(out var target) ? target : default;
	}

	/// <summary>
	/// The defaults give a half-open range that includes start and excludes end, so 5.IsBetween(1,
	/// 5) is false.
	/// </summary>
	public static bool IsBetween<T>(this IComparable<T> @this, T start, T end, bool inclusiveStart = true, bool inclusiveEnd = false)
	{
		return (inclusiveStart ? @this.CompareTo(start) >= 0 : @this.CompareTo(start) > 0)
			&& (inclusiveEnd ? @this.CompareTo(end) <= 0 : @this.CompareTo(end) < 0);
	}
	/// <summary>
	/// On a tie, both Max and Min return value rather than the receiver. UpperBound caps the
	/// receiver at value, and LowerBound raises it to value.
	/// </summary>
	public static T Max<T>(this T @this, T value) where T : IComparable<T>
	{
		return @this.CompareTo(value) > 0 ? @this : value;
	}
	public static T Min<T>(this T @this, T value) where T : IComparable<T>
	{
		return @this.CompareTo(value) < 0 ? @this : value;
	}
	public static T UpperBound<T>(this T @this, T value) where T : IComparable<T>
	{
		return @this.CompareTo(value) > 0 ? value : @this;
	}
	public static T LowerBound<T>(this T @this, T value) where T : IComparable<T>
	{
		return @this.CompareTo(value) < 0 ? value : @this;
	}

	public delegate bool TryGetFunc<in T, TValue>(T value, [NotNullWhen(true)] out TValue? @out);

	public static TValue? TryGet<T, TValue>(this T @this, TryGetFunc<T, TValue?> tryGet, TValue? @default)
	{
		return tryGet(@this, out var value) ? value : @default;
	}
	public static TResult? TryGet<T, TValue, TResult>(this T @this, TryGetFunc<T, TValue?> tryGet, TResult? @default) where TResult : TValue
	{
		return tryGet(@this, out var value) ? (TResult?)value : @default;
	}
	public static TValue? TryGet<T, TValue>(this T @this, TryGetFunc<T, TValue?> tryGet, Func<TValue?> @default)
	{
		return tryGet(@this, out var value) ? value : @default();
	}
}
