/*
 * Puts strings that start with a listed priority prefix ahead of the rest. Otherwise it falls back
 * to an ordinary comparison under the chosen StringComparison, with null first.
 */
namespace Jallalio;

public class PriorityComparer : Comparer<string>
{
	public StringComparison StringComparison { get; }
	private string[] PriorityPrefixes { get; }

	public PriorityComparer(StringComparison comparison = StringComparison.OrdinalIgnoreCase, params string[] priorityPrefixes)
	{
		StringComparison = comparison;
		PriorityPrefixes = priorityPrefixes;
	}

	// Checks if a string should be prioritized if there are prefixes
	public bool IsMatch(string s)
	{
		return PriorityPrefixes?.Any(o => s.StartsWith(o)) == true;
	}

	public override int Compare(string? s1, string? s2)
	{
		if (s1 is null && s2 is null)
		{
			return 0;
		}

		if (s1 is null)
		{
			return -1;
		}

		if (s2 is null)
		{
			return 1;
		}

		if (PriorityPrefixes is not null)
		{
			// Prefixes are checked in order, and the first one that exactly one of the two strings
			// starts with decides. With prefix "_", "_b" sorts before "a". When both strings or
			// neither match a prefix, the next prefix is tried.
			foreach (var prefix in PriorityPrefixes)
			{
				if (s1.StartsWith(prefix, StringComparison) && !s2.StartsWith(prefix, StringComparison))
				{
					return -1;
				}

				if (s2.StartsWith(prefix, StringComparison) && !s1.StartsWith(prefix, StringComparison))
				{
					return 1;
				}
			}
		}

		return string.Compare(s1, s2, StringComparison);
	}
}
