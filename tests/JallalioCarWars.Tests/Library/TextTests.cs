/*
 * Checks the string helpers against exact expected outputs. The helpers covered are natural
 * ordering, case and word shaping, substring cuts, padding and indenting, and the CSV, literal,
 * XML and compression round trips. It also checks case-insensitive replace, URI parsing, a CRC-8
 * check value and the generated names.
 */
namespace Jallalio.CarWars.Tests.Library;

// text
public class TextTests
{
    [Fact]
    public void TextIsSortedCutAndShaped()
    {
        // Natural order compares digit runs as numbers and ignores case. Plain ordinal order would
        // put "a10" before "A2", but here a1 < A2 < a10.
        Assert.Equal(new[] { "a1", "A2", "a10", "b" }, new[] { "a10", "b", "A2", "a1" }.Order(NaturalStringComparer.OrdinalIgnoreCase));
        Assert.Equal("Hello Road-World", "hello road-world".ToTitle());
        Assert.Equal("Invalid Operation", "InvalidOperation".ToWords());
        Assert.Equal("b", "a=b;c".SubstringBetween("=", ";"));
        // Takes the text after the last occurrence of either separator, so forward and back
        // slashes both count.
        Assert.Equal("c.txt", "a/b\\c.txt".SubstringAfterLastAny(['/', '\\']));
        // Wrap writes the given opening characters first, then closes with their partners in
        // reverse order, which gives "[(x)]".
        Assert.Equal("[(x)]", "x".Wrap("[("));
        // Pad centres "ab" in seven columns: the five spare spaces split as three before and two
        // after.
        Assert.Equal("   ab  ", "ab".Pad(7));
        Assert.Equal("> a\n> b", "a\nb".Indent("> "));
        // The shared leading text "Road " is removed from every entry.
        Assert.Equal(new[] { "Hog", "Runner" }, new[] { "Road Hog", "Road Runner" }.RemoveCommonPrefix());
        // "Car" and "Cab" share "Ca", yet the expected result is null rather than {"r", "b"}.
        Assert.Null(new[] { "Car", "Cab" }.RemoveCommonPrefix());
    }

    [Fact]
    public void EncodingsRoundTrip()
    {
        var record = new[] { "plain", "say \"hi\"", "a,b", "" };
        // Fields holding a quote or a comma are quoted and their inner quotes doubled. The empty
        // last field leaves a trailing comma.
        Assert.Equal("plain,\"say \"\"hi\"\"\",\"a,b\",", StringUtility.CsvEncode(record));
        Assert.Equal(record, StringUtility.CsvEncode(record).CsvDecode());
        // A quoted empty field decodes to an empty string, and a quoted doubled quote decodes to a
        // single quote character.
        Assert.Equal(new[] { "a", "", "\"" }, "a,\"\",\"\"\"\"".CsvDecode());

        var text = "tab\there \"quoted\" \\ back\n";
        // Tab, quote, backslash and newline are each escaped, and the whole text is put in quotes.
        // The content-only pair must undo each other exactly.
        Assert.Equal("\"tab\\there \\\"quoted\\\" \\\\ back\\n\"", text.ToLiteral());
        Assert.Equal(text, text.ToLiteralContent().FromLiteralContent());
        Assert.Equal("&lt;a href=&quot;x&quot;&gt;&amp;&apos;", "<a href=\"x\">&'".XmlEncode());
        Assert.Equal("<a>&'", "&lt;a&gt;&amp;&apos;".XmlDecode());
        // Two hundred repeats of one word give highly repetitive input for the compression round
        // trip.
        var long_ = string.Concat(Enumerable.Repeat("road ", 200));
        Assert.Equal(long_, long_.CompressString().DecompressString());
        // Only the value after Password= up to the next semicolon is masked; the other keys are
        // left as they were.
        Assert.Equal("Server=x;Password=********;Db=y", "Server=x;Password=secret;Db=y".HidePassword());
        // 7.5 becomes ten zero-padded integer digits and ten fraction digits, so these keys
        // compare correctly as plain strings.
        Assert.Equal("0000000007.5000000000", "7.5".ToSortKey());
    }

    [Fact]
    public void ReplaceIgnoringCaseEndsWhenTheReplacementMatches()
    {
        // Each inserted "A" itself matches "a" when case is ignored. The call must carry on after
        // the inserted text, and the test finishing at all shows that it does.
        Assert.Equal("A-A-A", "a-A-a".Replace("a", StringComparison.OrdinalIgnoreCase, "A"));
        // Each of the two matches is replaced once, which gives four x's in all.
        Assert.Equal("xx-xx", "X-x".Replace("x", StringComparison.OrdinalIgnoreCase, "xx"));
    }

    [Fact]
    public void UrlsCrcAndNames()
    {
        var uri = new Uri("https://example.invalid/a/b/?name=road%20hog&speed=60#top%20gear");
        // Query values come back percent-decoded, so %20 reads as a space.
        Assert.Equal("road hog", uri.ParseQueryString()["name"]);
        Assert.Equal("60", uri.ParseQueryString()["speed"]);
        Assert.Equal("top gear", uri.GetFragment());
        // Neither the leading nor the trailing slash yields an empty segment.
        Assert.Equal(new[] { "a", "b" }, uri.GetSegments());

        // CRC-8 with polynomial 0xD5, start 0 and no final XOR: the check value of "123456789" is 0xBC.
        Assert.Equal(0xBC, "123456789".AsSpan().ToCrc8());

        // Eleven inputs, 0.0, 0.1 … 1.0, are passed to Names.Get.
        var names = Enumerable.Range(0, 11).Select(o => Names.Get(o / 10f)).ToArray();
        Assert.All(names, o => Assert.False(string.IsNullOrWhiteSpace(o)));
        Assert.True(names.First().Length <= names.Last().Length);
        // An input of 2 yields the same name as 1.
        Assert.Equal(names.Last(), Names.Get(2f));
    }
}
