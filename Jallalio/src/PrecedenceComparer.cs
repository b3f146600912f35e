/*
 * Orders values by a caller-supplied sequence of comparison results, where the first non-zero
 * result wins. Equals uses the same sequence, and hashing can be plugged in; a custom hash must
 * give equal codes to values the sequence calls equal.
 */
using System.Reflection;
using Jallalio;

namespace Jallalio;

public class PrecedenceComparer<T> : Comparer<T>, IEqualityComparer<T>
{
	private static readonly bool IsReferenceTypeComparison = typeof(T).GetTypeInfo().IsValueType == false;
	private Func<T, T, IEnumerable<int>> Precedence { get; }
	private Func<T, int> GetObjectHashCode { get; }

	public PrecedenceComparer(Func<T, T, IEnumerable<int>> precedence, Func<T, int>? getObjectHashCode = null)
	{
		Precedence = precedence;
		GetObjectHashCode = getObjectHashCode ?? (o => o?.GetHashCode() ?? default);
	}

	public sealed override int Compare(T? a, T? b)
	{
		if (IsReferenceTypeComparison)
		{
			if ((object?)a == (object?)b) return 0;
			if (a is null) return -1;
			if (b is null) return 1;
		}
		// FirstOrDefault stops at the first non-zero result, so later criteria in a lazily built
		// sequence are never evaluated. An all-zero or empty sequence gives 0, and for reference
		// types null sorts first.
		return Precedence(a!, b!).FirstOrDefault(i => i is not 0);
	}

	public bool Equals(T? a, T? b)
	{
		if (IsReferenceTypeComparison)
		{
			if ((object?)a == (object?)b) return true;
			if (a is null) return false;
			if (b is null) return false;
		}
		return Precedence(a!, b!).FirstOrDefault(i => i is not 0) is 0;
	}
	public int GetHashCode(T obj)
	{
		return GetObjectHashCode(obj);
	}
}
