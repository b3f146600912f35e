using System.Collections.Generic;
using System.IO;

namespace Jallalio
{
	public static class StreamUtility
	{
		/// <summary>
		/// Resets the position of the specified memory stream to the beginning of the stream.
		/// </summary>
		/// <param name="this">The memory stream to reset.</param>
		/// <returns>The memory stream with its position reset to the beginning of the stream.</returns>
		public static MemoryStream Reset(this MemoryStream @this)
			=> @this.With(o => o.Position = 0);


		/// <summary>
		/// Enumerates the lines in a stream.
		/// </summary>
		/// <param name="stream">The stream to read from.</param>
		/// <returns>An IEnumerable<string> that represents the lines in the stream.</returns>
		public static IEnumerable<string> EnumerateLines(this Stream stream)
		{
			// Nothing is read before enumeration starts; disposing the reader also closes the
			// stream when enumeration ends or is abandoned, so the stream can be read only once.
			using var tr = new StreamReader(stream);
			var line = tr.ReadLine();
			while (line != null)
			{
				yield return line;
				line = tr.ReadLine();
			}
		}
	}
}
