/*
 * Runs delegates with any exception caught and passed to an optional handler, so callers get a
 * default value, an empty sequence or nothing instead of a throw. Also applies a function to a
 * value only when that value is not null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jallalio
{
	public static class Default
	{
		/// <summary>
		/// Evaluates a function against a value only if it is not null, otherwise returns default of U.
		/// </summary>
		public static U? IfNull<T, U>(T? value, Func<T, U?> func)
			where T : class
		{
			return value is null
				? default
				: func(value);
		}
	}

	public static class Safe
	{
		public static void Invoke(Action? value, Action<Exception>? handleException = null)
		{
			try
			{
				value?.Invoke();
			}
			catch (Exception e)
			{
				handleException?.Invoke(e);
			}
		}

		/// <summary>
		/// Because this is async void, it returns to the caller at the first await and gives back
		/// no task to observe, so faults reach only the handler.
		/// </summary>
		public static async void Invoke(Func<Task> value, Action<Exception>? handleException = null)
		{
			try
			{
				await value();
			}
			catch (Exception e)
			{
				handleException?.Invoke(e);
			}
		}

		public static T? Invoke<T>(Func<T> value, Action<Exception>? handleException = null)
		{
			try
			{
				return value();
			}
			catch (Exception e)
			{
				handleException?.Invoke(e);
				return default;
			}
		}

		public static IEnumerable<T> Invoke<T>(Func<IEnumerable<T>> value, Action<Exception>? handleException = null)
		{
			try
			{
				// Only the call itself is guarded, so a lazily built sequence that throws later
				// while being enumerated is not caught here. A null result also becomes an empty
				// sequence.
				return value() ?? Enumerable.Empty<T>();
			}
			catch (Exception e)
			{
				handleException?.Invoke(e);
				return Enumerable.Empty<T>();
			}
		}

		public static IEnumerable<T> Enumerate<T>(Func<IEnumerable<T>?> value)
		{
			return value() ?? Enumerable.Empty<T>();
		}

		public static IEnumerable<T> Enumerate<T>(IEnumerable<T>? value)
		{
			return value ?? Enumerable.Empty<T>();
		}

		public static async Task<T?> InvokeAsync<T>(Func<Task<T>> value, Action<Exception>? handleException = null)
		{
			try
			{
				return await value();
			}
			catch (Exception e)
			{
				handleException?.Invoke(e);
				return default;
			}
		}

		public static async Task InvokeAsync(Func<Task> value, Action<Exception>? handleException = null)
		{
			try
			{
				await value();
			}
			catch (Exception e)
			{
				handleException?.Invoke(e);
			}
		}

		public static T? Invoke<T>(Func<T> value, Func<Exception, T?>? handleException)
		{
			try
			{
				return value();
			}
			catch (Exception e)
			{
				// The handler supplies the fallback value, so it can map each exception to a
				// result.
				return handleException is null ? default : handleException(e);
			}
		}
	}
}
