/*
 * Declares a logger that writes Markdown output: headings, lines, tables, HTML and timestamps. It
 * also offers indentation and a verbose switch, and it works under a seed and a file path passed
 * to Setup.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Drawing;
using System.Runtime.CompilerServices;
namespace Jallalio.CarWars.Services;

public interface IMarkdownLogger
{
    string Seed { get; }
    string File { get; }
    void Flush();
    /// <summary>
    /// Indent returns an IDisposable, so a using block can mark the indented region.
    /// </summary>
    IDisposable Indent { get; }
    bool Verbose { get; set; }
    void Break();
    void Debug(string value);
    void Dispose();
    void Heading(int level, string value);
    void Html(string value);
    void Line();
    void Line(string value);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    void Line(Func<string> value);
    void Setup(string seed, string path);
    void Table(IEnumerable<string> header);
    void Table(IEnumerable<string> header, IEnumerable<IEnumerable<string>> values);
    void Time(DateTime value);
    /// <summary>
    /// DivTag and DivTagAlt return the wrapped content as a string instead of writing it.
    /// </summary>
    string DivTag(string content, Color color);
    string DivTagAlt(string content, Color color);
}
