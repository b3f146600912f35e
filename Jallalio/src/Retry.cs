/*
 * Calls a delegate up to a set number of attempts, numbered from 1, and stops at the first
 * success. Optional callbacks run before each attempt and after each failed one.
 */
using System;
using System.Linq;

namespace Jallalio
{
	public static class Retry
	{
		private const int MaxAttempts = 3;

		public static int DefaultMaxAttempts => MaxAttempts;
		public delegate bool RetryMethod(int attempt, int maxAttempts);
		public delegate bool RetryMethod<T>(int attempt, int maxAttempts, out T value);

		public static bool Method<T>(RetryMethod<T> method, out T? value, Action<int, int>? before = null, Action<int, int>? after = null, int maxAttempts = MaxAttempts)
		{
			value = default;
			foreach (var attempt in Enumerable.Range(1, maxAttempts))
			{
				before?.Invoke(attempt, maxAttempts);
				if (method(attempt, maxAttempts, out value))
					return true;
				after?.Invoke(attempt, maxAttempts);
			}
			return false;
		}

		public static bool Method(RetryMethod method, int maxAttempts = MaxAttempts)
			=> Method((int attempt, int max, out Void @void) => { @void = default!; return method(attempt, max); }, out _, null, null, maxAttempts);

		public static T Method<T>(Func<T> method, int maxAttempts = MaxAttempts)
		{
			return Method((int attempt, int max, out T @out) =>
			{
				try
				{
					@out =method();
					return true;
				}
				catch
				{
					@out = default;
					// Exceptions are swallowed until the last attempt, where the original
					// exception is rethrown.
					if (attempt >= max)
						throw;
					return false;
				}
			}, out var value, null, null, Math.Abs(maxAttempts))
				? value!
				: maxAttempts < 0
				? default
				: throw new Exception("Exhausted all retry attempts.");
		}

		public static void Method(Action method)
		{
			Method(Void.Func(method), MaxAttempts);
		}
	}
}
