/*
 * Checks that each Setup on the Markdown logger starts a new .md file beside the given path. It
 * also checks that nested Indent scopes add two spaces per level, that Debug lines stay out of the
 * file and that tables follow a blank line.
 */
using Jallalio.CarWars.Services;

namespace Jallalio.CarWars.Tests;

public class MarkdownLoggerTests
{
    [Fact]
    public void EachSetupStartsAFreshLogWithNestedListsAndTables()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        using var log = new MarkdownLogger();

        log.Setup("first", Path.Combine(dir, "a.gif"));
        log.Line("old");
        // The second Setup switches to b.md, so "old" stays alone in a.md.
        log.Setup("second", Path.Combine(dir, "b.gif"));
        log.Line("- one");
        using (log.Indent)
        {
            log.Line("- two");
            using (log.Indent)
                log.Line("- three");
            // Debug text is absent from the expected file lines.
            log.Debug("hidden");
        }
        log.Line("- four");
        log.Table(["A", "B"], [["1", "2"]]);
        log.Flush();

        Assert.Equal(Path.Combine(dir, "b.md"), log.File);
        Assert.Equal("second", log.Seed);
        Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "a.md")).Trim());
        Assert.Equal(
            ["- one", "  - two", "    - three", "- four", "", "| A | B |", "| --- | --- |", "| 1 | 2 |", ""],
            File.ReadAllLines(log.File));
    }
}
