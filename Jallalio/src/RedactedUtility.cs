/*
 * Extension helpers that return a replacement value, either fixed or computed from the receiver.
 */
using System;

namespace Jallalio
{
	public static class RedactedUtility
	{
		public static T? IfRedacted<T>(this T? @this, T value)
		{
			return value;
		}


		public static T? IfRedacted<T>(this T? @this, Func<T?, T?> value)
		{
			return value(@this);
		}
	}
}
