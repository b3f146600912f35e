/*
 * Extensions that read and set exception messages and Data entries and walk InnerException chains.
 * The error code is a long stored in Data under a private key by SetErrorCode and read back by
 * GetErrorCode.
 */
using System.Collections;
using System.Runtime.ExceptionServices;

namespace Jallalio;

public static class ExceptionUtility
{
	#region Extensions

	private const string ErrorCodeKey = nameof(ErrorCodeKey);

	/// <summary>
	/// Falls back to the exception type name passed through ToWords when the message chain yields
	/// null.
	/// </summary>
	public static string? GetSimpleMessage(this Exception @this) =>
		@this.Message?.LastLine()?.NullIfWhitespace() ?? @this.GetType().Name.ToWords()!;

	/// <summary>
	/// ExceptionDispatchInfo rethrows the exception with its original stack trace kept, rather than
	/// starting a new one.
	/// </summary>
	public static void Rethrow(this Exception @this) =>
		ExceptionDispatchInfo.Capture(@this).Throw();

	// Copies the data entries of the source exception.
	public static T CopyDataFrom<T, TSource>(this T @this, TSource source)
		where T : Exception
		where TSource : Exception
	{
		try
		{
			foreach (var entry in source.Data)
				try
				{
					@this.Data[((DictionaryEntry)entry).Key] = ((DictionaryEntry)entry).Value;
				}
				catch
				{
					/*swallow*/
				}
		}
		catch
		{
			/*swallow*/
		}

		return @this;
	}


	public static T SetData<T>(this T @this, string key, string value) where T : Exception
	{
		@this.Data[key] = value;
		return @this;
	}


	public static T SetData<T>(this T @this, string key, long value) where T : Exception
	{
		@this.Data[key] = value;
		return @this;
	}

	public static T SetErrorCode<T>(this T @this, long value) where T : Exception =>
		@this.SetData(ErrorCodeKey, value);

	public static long? GetErrorCode<T>(this T @this) where T : Exception
	{
		try
		{
			// If the entry is not a boxed long, the cast throws and the catch turns that into
			// null.
			return ((long?)(@this.Data.Contains(ErrorCodeKey) ? @this.Data[ErrorCodeKey] : null));
		}
		catch
		{
			/*swallow*/
		}

		return null;
	}

	/// <summary>
	/// With startWithInnerException the exception itself is skipped; the walk stops at the first
	/// null InnerException.
	/// </summary>
	public static IEnumerable<Exception> InnerExceptions(this Exception @this, bool startWithInnerException = false)
	{
		@this = startWithInnerException ? @this.InnerException! : @this;
		while (@this is not null)
		{
			yield return @this;
			@this = @this.InnerException!;
		}
	}

	#endregion
}
