/*
 * Reads non-empty lines from the embedded Assets resource once, in the static constructor, and
 * maps a number to one name. The lines are sorted by length, then by Crc8 value, then by text, so
 * small inputs to Get land on short names.
 */
using System.IO;

namespace Jallalio;

public static class Names
{
	private static IReadOnlyList<string> Strings { get; }

	static Names()
	{
		using (var stream = LoadAsset("Names.txt"))
		{
			using (var sr = new StreamReader(stream))
			{
				Strings = Read(sr)
					.OrderBy(o => o.Length)
					.ThenBy(o => Crc8.ToCrc8(o.AsSpan()))
					.ThenBy(o => o)
					.ToArray();
			}
		}
	}

	private static IEnumerable<string> Read(StreamReader sr)
	{
		var s = sr.ReadLine();

		while (s is not null)
		{
			if (string.IsNullOrEmpty(s) == false)
				yield return s;

			s = sr.ReadLine();
		}
	}

	private static Stream LoadAsset(string name)
	{
		return
			typeof(Names).Assembly.GetManifestResourceStream(typeof(Names).Namespace + ".Assets." + name)
			?? throw new ArgumentException($"{name} is not an embedded resource in Assets. (Check name and properties of file in project.)", nameof(name));
	}

	public static string Get(float value)
	{
		// Squaring skews picks toward the start: with 100 names, 0.5 gives index 25. Any value
		// beyond ±1 clamps to the last entry.
		return Strings[MathUtility.Bound((int)(Strings.Count * (float)Math.Pow(value, 2)), 0, Strings.Count - 1)];
	}
}
