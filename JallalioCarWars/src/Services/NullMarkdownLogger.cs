/*
 * Discards all logging: write methods do nothing, tag builders return empty strings and File is
 * null, yet Setup keeps the seed so Seed can be read back.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Jallalio.CarWars.Services;

public class NullMarkdownLogger : IMarkdownLogger, IDisposable
{
	/// <summary>
	/// One shared instance, so calling Setup through it changes Seed for all its users.
	/// </summary>
	public static NullMarkdownLogger Default
	{
		get;
	} = new();

	public string Seed
	{
		get;
		private set;
	} = string.Empty;

	public string? File => null;

	public void Flush()
	{
	}

	/// <summary>
	/// Returns itself, so disposing an indent scope just runs Dispose below.
	/// </summary>
	public IDisposable Indent => this;

	public bool Verbose { get; set; }

	public void Break()
	{
	}

	public void Debug(string value)
	{

	}

	public void Dispose()
	{
		GC.SuppressFinalize(this);
	}

	public string DivTag(string content, Color color) => "";

	public string DivTagAlt(string content, Color color) => "";

	public void Heading(int level, string value)
	{
	}

	public void Html(string value)
	{
	}

	public void Line()
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Line(Func<string> value)
	{
	}

	public void Line(string value)
	{
	}

	/// <summary>
	/// The path is ignored, since nothing is written.
	/// </summary>
	public void Setup(string seed, string path)
	{
		Seed = seed;
	}

	public void Table(IEnumerable<string> header)
	{
	}

	public void Table(IEnumerable<string> header, IEnumerable<IEnumerable<string>> values)
	{
	}

	public void Time(DateTime value)
	{
	}
}
