using System.Drawing;
using System.Runtime.CompilerServices;

namespace Jallalio.CarWars.Services;

/// <summary>
/// Writes the Markdown game log beside the game's output (same name, .md). One instance serves game
/// after game: each Setup closes the previous log and starts a new file.
/// </summary>
public class MarkdownLogger : IMarkdownLogger, IDisposable
{
	private StreamWriter? Writer { get; set; }

	private int IndentLevel { get; set; }

	public string Seed
	{
		get;
		private set;
	} = string.Empty;

	public string File
	{
		get;
		private set;
	} = string.Empty;

	public void Flush() => Writer?.Flush();

	/// <summary>
	/// Lines written inside the scope are indented two spaces deeper, so "- " items nest as sub-lists.
	/// </summary>
	public IDisposable Indent => DisposableToken.Create(0, start: _ => IndentLevel++, stop: _ => IndentLevel--);

	public bool Verbose { get; set; }

	public void Break() => Block("---");

	public void Debug(string value)
	{
		if (Verbose)
			Line(value);
	}

	public void Dispose()
	{
		Writer?.Dispose();
		Writer = null;
		GC.SuppressFinalize(this);
	}

	public string DivTag(string content, Color color) => $"<div style=\"background-color:#{color.ToRgbHexString()};color:#{color.ToTextColor().ToRgbHexString()}\">{content}</div>";

	public string DivTagAlt(string content, Color color) => $"<div style=\"border-left:4px solid #{color.ToRgbHexString()};padding-left:4px\">{content}</div>";

	public void Heading(int level, string value) => Block(new string('#', level + 1) + " " + value);

	public void Html(string value) => Block(value);

	public void Line() => Writer?.WriteLine();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Line(Func<string> value) => Line(value());

	public void Line(string value)
	{
		var indent = new string(' ', IndentLevel * 2);
		foreach (var line in value.Split('\n'))
			Writer?.WriteLine(indent + line.TrimEnd('\r'));
	}

	public void Setup(string seed, string path)
	{
		Writer?.Dispose();
		Seed = seed;
		File = Path.ChangeExtension(path, ".md");
		IndentLevel = 0;
		Writer = new StreamWriter(File, false);
	}

	public void Table(IEnumerable<string> header) => Table(header, []);

	public void Table(IEnumerable<string> header, IEnumerable<IEnumerable<string>> values)
	{
		var columns = header.ToArray();
		Block(
			values.Select(Row)
				.Prepend(Row(columns.Select(_ => "---")))
				.Prepend(Row(columns))
				.ToArray()
		);
	}

	public void Time(DateTime value) => Block(value.ToIso8601());

	private static string Row(IEnumerable<string> cells) => "| " + string.Join(" | ", cells) + " |";

	/// <summary>
	/// A block (heading, rule, table) stands apart from the text around it with a blank line on each side.
	/// </summary>
	private void Block(params string[] lines)
	{
		Line();
		foreach (var line in lines)
			Line(line);
		Line();
	}
}
