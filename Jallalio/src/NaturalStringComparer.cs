/*
 * Orders strings so that runs of digits compare by numeric size, putting file2 before file10,
 * while other characters compare one at a time under the chosen StringComparison.
 */
namespace Jallalio;

public class NaturalStringComparer : Comparer<string>
{
	private StringComparison StringComparison { get; }

	private NaturalStringComparer(StringComparison comparison)
	{
		StringComparison = comparison;
	}

	public static IComparer<string> OrdinalIgnoreCase = new NaturalStringComparer(StringComparison.OrdinalIgnoreCase);

	public override int Compare(string? x, string? y)
	{
		if (string.Equals(x, y, StringComparison))
			return 0;

		if (x is null)
			return -1;

		if (y is null)
			return 1;

		int i = 0,
			j = 0;

		while (i < x.Length && j < y.Length)
		{
			if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
			{
				var n = i++;
				var m = j++;

				while (i < x.Length && char.IsDigit(x[i])) i++;
				while (j < y.Length && char.IsDigit(y[j])) j++;

				var sn = x.Substring(n, i - n);
				var sm = y.Substring(m, j - m);

				// padding in front of non-decimal values
				if (n is 0 || x[n - 1] != '.')
				{
					if (sn.Length < sm.Length)
					{
						sn = sn.PadLeft(sm.Length, '0');
					}
					else if (sm.Length < sn.Length)
					{
						sm = sm.PadLeft(sn.Length, '0');
					}
				}

				var r = string.Compare(sn, sm, StringComparison);

				if (r is 0)
				{
					continue;
				}

				return r;
			}

			var c = string.Compare(x, i++, y, j++, 1, StringComparison);

			if (c is 0)
			{
				continue;
			}

			return c;
		}

		// When one string runs out first it sorts first. When both end together, the whole strings
		// decide, so a01 and a1, which are equal after padding, still get an order.
		if (i >= x.Length)
		{
			if (j >= y.Length)
			{
				return string.Compare(x, y, StringComparison);
			}

			return -1;
		}

		return 1;
	}
}
