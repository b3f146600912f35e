/*
 * Collects string extension helpers for reshaping display text (title casing, track-prefix and
 * common-prefix removal, artist and venue layout), for escaping text into XML, HTML, CSV, URI, SQL
 * LIKE, regex, markdown, XPath and C#-style literals, and for hashing and compressing strings.
 * Alongside single-step transforms, several methods build on each other: ToMetaArtistArtDisplay
 * runs ToUpperTitle and then RemoveAlternateText, RemoveHtmlTags strips tags before XmlDecode, and
 * CompressString and DecompressString share a four-byte length header in front of the gzip data.
 * Shared state is limited to lazily built regexes, a static constructor that enlarges the static
 * regex cache, and one MD5 instance that every MD5 helper reaches through WithLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Jallalio
{
    public static class StringUtility
    {
        private const string MicrosoftCodeValidCharacters = "BCDFGHJKMNPQRTVWXY2346789";

        /// <summary>
        /// Unicode space characters kept in both char and string form so either Replace overload
        /// can take them; PreventOrphanedSingleChar inserts NbspString, the no-break space, in
        /// place of ordinary whitespace.
        /// </summary>
        private const char NbspChar = '\u00A0';
        private const string NbspString = "\u00A0";
        private const string ZeroWidthSpaceString = "\u200B";
        private const string EnSpaceString = "\u2002";
        private const string EmSpaceString = "\u2003";
        private const string PuncSpaceString = "\u2008";
        private const char ThinSpaceChar = '\u2009';
        private const string ThinSpaceString = "\u2009";
        private const char HairSpaceChar = '\u200A';
        private const string HairSpaceString = "\u200A";
        private const char NoBreakThinSpaceChar = '\u202F';
        private const string NoBreakThinSpaceString = "\u202F";

        /// <summary>
        /// ApplyFancyArrows writes this arrow with a space on each side, and ApplySimpleArrows
        /// turns ArrowChar back into '&gt;', so running both yields plain ASCII arrows.
        /// </summary>
        private const char ArrowChar = '→'; // '\u2192'.
        private const string ArrowString = "→"; // "\u2192".
        private const char BulletChar = '•'; // '\u2022'.
        private const string BulletString = "•"; // "\u2022".

        /// <summary>
        /// Matches each of the five characters that XmlEncode and HtmlEncode replace; every match
        /// is one of the cases in XmlEncodingMatch and HtmlEncodingMatch, so a character added here
        /// needs a matching case there or the evaluator throws. Lazy delays building and compiling
        /// the regex until the first encode call and, in its default thread-safe mode, shares one
        /// instance.
        /// </summary>
        private static readonly Lazy<Regex> RegexEncoding =
            new Lazy<Regex>( () =>
                new Regex( "&|<|>|\"|'", RegexOptions.Compiled | RegexOptions.CultureInvariant ) );
        /// <summary>
        /// Only these five named entities are decoded, in one left-to-right pass; numeric
        /// references such as the "&amp;#39;" that HtmlEncode produces are left untouched, and
        /// "&amp;amp;lt;" becomes "&amp;lt;" rather than "&lt;" because the text produced by one
        /// replacement is not searched again.
        /// </summary>
        private static readonly Lazy<Regex> RegexDecoding =
            new Lazy<Regex>( () =>
                new Regex( "&(amp|lt|gt|quot|apos);", RegexOptions.Compiled | RegexOptions.CultureInvariant ) );

        /// <summary>
        /// A run of digits, optionally led by a dot, so the integer and fractional parts of "2.15"
        /// are matched separately as "2" and ".15" for ToSortKey to pad.
        /// </summary>
        private static readonly Lazy<Regex> RegexDigitsOrDecimalPlaces =
            new Lazy<Regex>( () =>
                new Regex( @"\.?[0-9]+", RegexOptions.Compiled | RegexOptions.CultureInvariant ) );

        /// <summary>
        /// Matches a comma only when an even number of double quotes follows it up to the end of
        /// the text, meaning the comma sits outside any quoted field; splitting a,"b,c",d on it
        /// gives a, "b,c" and d.
        /// </summary>
        private static readonly Lazy<Regex> RegexCsvFieldSeparators = new Lazy<Regex>( () =>
            new Regex( @",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))",
                RegexOptions.Compiled | RegexOptions.CultureInvariant ) );

        /// <summary>
        /// Each pair must begin with '?' or '&amp;' and contain '=', and neither part may hold
        /// '&amp;', '=' or '#'; for "?a=1&amp;b=&amp;c" the pairs found are a with "1" and b with
        /// an empty value, while c is skipped.
        /// </summary>
        private static readonly Lazy<Regex> RegexQueryStringNameValuePair = new Lazy<Regex>( () =>
            new Regex( "[\\?&](?<name>[^&=#]+)=(?<value>[^&=#]*)",
                RegexOptions.Compiled | RegexOptions.CultureInvariant ) );

        /// <summary>
        /// Matches single forbidden punctuation characters, a dot at the start or end of the text
        /// (with any whitespace beside it), and any run of two or more dots; the wiki topic helper
        /// deletes every match, so "a/b..c." becomes "abc".
        /// </summary>
        private static readonly Lazy<Regex> RegexBadSharePointTopicCharacters =
            new Lazy<Regex>( () =>
                new Regex( @"[\~\""\#\%\&\*\:\<\>\?\/\\\{\|\}]|^\s*\.|\.\s*$|\.\.+",
                    RegexOptions.Compiled | RegexOptions.CultureInvariant ) );

        /// <summary>
        /// Requires the prefix to end in whitespace followed by a non-space character, so some
        /// title text is left behind; it accepts an optional numbered lead such as "1." or "1)" and
        /// then any mix of number groups like "1-02", disc-track markers like "d1t02" and dashes.
        /// For "d1t02 Song" it matches "d1t02 " and RemoveTrackPrefix leaves "Song".
        /// </summary>
        private const string RegexCommonTrackPrefix = @"^(\d+(\.|\)|\s*-)\s+)?(((\d+(-\d+)*)|([dD]\d+\s*[tT]\d+\s*)|(\s*-\s*))\s*)+\s+(?=\S+)";
        /// <summary>
        /// Starts with digits followed by '.', ')', a dash, a disc-track marker or dash-number
        /// groups, then optional whitespace; "3. Song" loses "3. ", while "3." alone is left as it
        /// is.
        /// </summary>
        private const string RegexGenericTrackPrefix = @"^\d+(\.|\)|\s*-|\s*[dD]\d+\s*[tT]\d+\s|(-\d+)+)\s*(?!\d*$)"; // This last part is to fix cases where the generic track prefix is the only title and we cut away everything.

        /// <summary>
        /// The static Regex.IsMatch and Regex.Replace calls with inline patterns in this class are
        /// served from the static regex cache, keyed by pattern and options; raising its size from
        /// the default of 15 to 30 keeps more of them, Compiled ones included, from being rebuilt
        /// on each call.
        /// </summary>
        static StringUtility()
        {
            Regex.CacheSize = 30;
        }

        /// <summary>
        /// Match evaluator for XmlEncode; the default branch is reachable only if RegexEncoding
        /// matches a character that has no case here.
        /// </summary>
        private static string XmlEncodingMatch( Match match )
        {
            switch ( match.Value )
            {
                case "&":
                    return "&amp;";
                case "<":
                    return "&lt;";
                case ">":
                    return "&gt;";
                case "'":
                    return "&apos;";
                case "\"":
                    return "&quot;";
                default:
                    throw new NotImplementedException( "Conversion for matched value '" +
                                                       match.Value + "' was not handled." );
            }
        }

        /// <summary>
        /// Evaluator for XmlDecode; its cases mirror the five alternatives in RegexDecoding, so the
        /// two must change together.
        /// </summary>
        private static string XmlDecodingMatch( Match match )
        {
            switch ( match.Value )
            {
                case "&amp;":
                    return "&";
                case "&lt;":
                    return "<";
                case "&gt;":
                    return ">";
                case "&quot;":
                    return "\"";
                case "&apos;":
                    return "'";
                default:
                    throw new NotImplementedException( "Conversion for matched value '" +
                                                       match.Value + "' was not handled." );
            }
        }

        /// <summary>
        /// Same mapping as XmlEncodingMatch except that an apostrophe becomes the numeric reference
        /// "&amp;#39;" instead of "&amp;apos;".
        /// </summary>
        private static string HtmlEncodingMatch( Match match )
        {
            switch ( match.Value )
            {
                case "&":
                    return "&amp;";
                case "<":
                    return "&lt;";
                case ">":
                    return "&gt;";
                case "'":
                    return "&#39;";
                case "\"":
                    return "&quot;";
                default:
                    throw new NotImplementedException( "Conversion for matched value '" +
                                                       match.Value + "' was not handled." );
            }
        }

        /// <summary>
        /// Lowercase articles that RemoveArticlePrefix tests, in this order, against the start of a
        /// string ignoring case; as an iterator the sequence is produced afresh on each call.
        /// </summary>
        public static IEnumerable<string> Articles()
        {
            yield return "a";
            yield return "an";
            yield return "the";
        }

        /// <summary>
        /// Endings that Sentences treats as not closing a sentence, compared ordinally and
        /// case-sensitively, so a split piece ending in one of them is joined to the next piece.
        /// </summary>
        public static IEnumerable<string> Abbreviations()
        {
            yield return "Dr.";
            yield return "Prof.";
            yield return "Mr.";
            yield return "Mrs.";
            yield return "Ms.";
            yield return "Jr.";
            yield return "Col.";
            yield return "Capt.";
            yield return "Ph.D.";
            yield return "D.C.";
            yield return "U.S.";
            yield return "U.S.S.";
        }

        /// <summary>
        /// Strips the longest shared leading text when it is at least minimumTrimLength characters,
        /// measured against the first item with ordinal character comparison. Returns null, not the
        /// input, when any item is null or empty, when there are fewer than two items, or when the
        /// shared prefix is too short. For ["Live 01", "Live 02"] the prefix "Live 0" has length 6,
        /// so the result is ["1", "2"]. The source is enumerated several times and the result is a
        /// lazy Select over it.
        /// </summary>
        public static IEnumerable<string> RemoveCommonPrefix( this IEnumerable<string> @this, uint minimumTrimLength = 3u )
        {
            if ( @this.All( o => !string.IsNullOrEmpty( o ) ) &&
                 @this.Skip( 1 ).Any() )
            {
                // The first item is the reference every later item is compared with, so the prefix
                // is never longer than it; an item equal to the whole prefix ends up empty, as
                // ["abc", "abcd"] gives ["", "d"].
                var denominator = @this.FirstOrDefault();
                var prefixLength = 0;
                // Stops at the first index where some later item is too short or differs, leaving
                // prefixLength as the count of matching leading characters.
                for ( int i = 0, c = denominator.Length; i < c; i++ )
                    if ( !@this.Skip( 1 ).All( o => o.Length > i && o[ i ] == denominator[ i ] ) )
                        break;
                    else
                        prefixLength = i + 1;

                if ( prefixLength >= minimumTrimLength )
                    return @this.Select( o => o.Substring( prefixLength ) );
            }

            return null;
        }

        /// <summary>
        /// Mirror of RemoveCommonPrefix working from the ends of the strings, with the same null
        /// results. For ["Intro (live)", "Outro (live)"] the shared ending "tro (live)" has 10
        /// characters, giving ["In", "Ou"].
        /// </summary>
        public static IEnumerable<string> RemoveCommonSuffix( this IEnumerable<string> @this, uint minimumTrimLength = 3u )
        {
            if ( @this.All( o => !string.IsNullOrEmpty( o ) ) &&
                 @this.Skip( 1 ).Any() )
            {
                var denominator = @this.FirstOrDefault();
                var suffixIndex = denominator.Length - 1;
                var suffixLength = 0;
                // i counts characters from the end, so position Length - 1 - i of each string is
                // compared with the same offset in the first item.
                for ( int i = 0, c = suffixIndex; i <= c; i++ )
                    if ( !@this.Skip( 1 ).All( o => o.Length > i && o[ o.Length - 1 - i ] == denominator[ denominator.Length - 1 - i ] ) )
                        break;
                    else
                        suffixLength = i + 1;

                if ( suffixLength >= minimumTrimLength )
                    return @this.Select( o => o.Substring( 0, o.Length - suffixLength ) );
            }

            return null;
        }

        /// <summary>
        /// Removes one leading article followed by a space, ignoring case, only when something
        /// follows the space: "The Band" gives "Band", "The " is returned unchanged and "The A
        /// Team" loses only "The ".
        /// </summary>
        public static string RemoveArticlePrefix( this string @this )
        {
            if ( !string.IsNullOrEmpty( @this ) )
                foreach ( var article in Articles() )
                    if ( @this.Length > article.Length + 1 && @this.StartsWith( article + " ",
                        StringComparison.OrdinalIgnoreCase ) )
                        return @this.Substring( article.Length + 1 );

            return @this;
        }

        /// <summary>
        /// Uses the same pattern and options as RemoveTrackPrefix with useCommonPrefix set, so true
        /// means that call would change the string.
        /// </summary>
        public static bool HasCommonTrackPrefix( this string @this )
        {
            return Regex.IsMatch( @this, RegexCommonTrackPrefix, RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// Each value is escaped and the values become one alternation; a run of values each
        /// followed by a dash, optionally with a dash before the first, is deleted ignoring case,
        /// provided more non-space text follows. With the value "Live", "Live - Song" becomes
        /// "Song".
        /// </summary>
        public static string RemoveHypenatedValues( this string @this, params string[] values )
        {
            var pattern = @"((\s*-\s*)?(" + string.Join( "|", values.Select( o => EscapeRegexPattern( o ) ) ) +
                          @")(\s*-\s*))+(?=\S+)";
            return Regex.Replace( @this, pattern, "", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// Removes every match of regex from each string and trims, but only when all strings are
        /// non-null and each contains a match; otherwise the original sequence comes back as it
        /// was. The result is materialized into a list, and Multiline makes ^ and $ work per line.
        /// </summary>
        public static IEnumerable<string> RemoveCommonMatch(
            this IEnumerable<string> @this, string regex )
        {
            var options = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant;
            if ( @this.All( o => o != null && Regex.IsMatch( o, regex, options ) ) )
                @this = @this.Select( o => Regex.Replace( o, regex, string.Empty, options ).Trim() ).ToList();

            return @this;
        }

        /// <summary>
        /// Repeats the removal while every current string has a first match and all those first
        /// matches have identical text, trimming after each pass. With the pattern ^\[\w\] and
        /// ["[A] x", "[A] y"], the first pass gives ["x", "y"], the next check fails, and the
        /// method returns true with that list. value stays null and the result is false when the
        /// first check already fails.
        /// </summary>
        public static bool TryRemoveCommonValueMatch(
            this IEnumerable<string> @this, string regex, out IEnumerable<string> value )
        {
            value = null;
            var options = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant;
            // value ?? @this makes the first pass read the input and later passes read the
            // previous pass's list; the lambda applied to the list of matches requires every match
            // to succeed and no second distinct match text.
            while ( ( value ?? @this ).All( o => o != null ) &&
                    ( value ?? @this ).Select( o => Regex.Match( o, regex, options ) ).ToList().X( o =>
                        o.All( oo => oo.Success ) && !o.Select( oo => oo.Value ).Distinct().Skip( 1 ).Any() ) )
                value = ( value ?? @this ).Select( o => Regex.Replace( o, regex, string.Empty, options ).Trim() ).
                    ToList();

            return value != null;
        }

        public static bool TryRemoveAllMatch( this IEnumerable<string> @this, string regex, bool exactMatch, out IEnumerable<string> @out )
        {
            var options = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant;
            if ( !exactMatch )
            {
                if ( @this.All( o => o != null && Regex.IsMatch( o, regex, options ) ) )
                {
                    @out = @this.Select( o => Regex.Replace( o, regex, string.Empty, options ) );
                    return true;
                }

                @out = default;
                return false;
            }

            // expected holds the first item's match text; a successful Match never has a null
            // Value, so null can mark that nothing has been recorded yet.
            string expected = null;
            foreach ( var item in @this )
            {
                if ( item == null )
                {
                    @out = default;
                    return false;
                }

                var match = Regex.Match( item, regex, options );
                if ( match.Success )
                {
                    if ( expected == null )
                        expected = match.Value;
                    else if ( match.Value == expected ) { }
                    else
                    {
                        @out = default;
                        return false;
                    }
                }
                else
                {
                    @out = default;
                    return false;
                }
            }

            // Removes every occurrence of the pattern in each string, not only the one compared
            // above.
            @out = @this.Select( o => Regex.Replace( o, regex, string.Empty, options ) );
            return true;
        }

        /// <summary>
        /// Deletes a leading track marker using RegexCommonTrackPrefix or RegexGenericTrackPrefix;
        /// the common pattern always leaves a non-space character after the removed part, and with
        /// the generic one nothing is removed when only digits would remain.
        /// </summary>
        public static string RemoveTrackPrefix( this string @this, bool useCommonPrefix, int trackNumber )
        {
            return Regex.Replace( @this, useCommonPrefix ? RegexCommonTrackPrefix : RegexGenericTrackPrefix, "",
                RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// Replaces each whitespace run that directly follows four or more non-space characters
        /// with a line break, so short words stay attached to the next word: "Hello my friend"
        /// becomes "Hello" followed by "my friend" on the next line.
        /// </summary>
        public static string NewLineBetweenWords( this string @this )
        {
            return Regex.Replace( @this, @"(?<=\S{4})\s+", Environment.NewLine, RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// Checks prefixes in array order and removes only the first that matches; an empty prefix
        /// matches any string and ends the search with nothing removed, and a null array returns
        /// the input.
        /// </summary>
        public static string RemoveAnyPrefix( this string @this, StringComparison comparison, params string[] prefixes )
        {
            if ( prefixes != null )
                foreach ( var item in prefixes )
                    if ( @this.StartsWith( item, comparison ) )
                        return @this.Substring( item.Length );

            return @this;
        }

        /// <summary>
        /// Like RemoveAnyPrefix but for endings; only the first matching suffix in array order is
        /// removed.
        /// </summary>
        public static string RemoveAnySuffix( this string @this, StringComparison comparison, params string[] suffixes )
        {
            if ( suffixes != null )
                foreach ( var item in suffixes.WhereNotNull() )
                    if ( @this.EndsWith( item, comparison ) )
                        return @this.Substring( 0, @this.Length - item.Length );

            return @this;
        }
        
        /// <summary>
        /// Removes the values one after another with ordinal Replace, each in a single pass, so a
        /// removal can form a new occurrence: "aabb" with "ab" becomes "ab". Null or empty input is
        /// returned unchanged.
        /// </summary>
        public static string RemoveAny( this string @this, params string[] values )
        {
            if ( !string.IsNullOrEmpty( @this ) )
                foreach ( var value in values )
                    @this = @this.Replace( value, string.Empty );

            return @this;
        }

        public static string RemoveAny( this string @this, params char[] values )
        {
            return new string( @this.Where( c => !values.Contains( c ) ).ToArray() );
        }

        /// <summary>
        /// Returns fallback when value does not occur; the comparison argument controls case and
        /// culture, unlike the two-argument overload, which uses string.IndexOf(string) and so the
        /// current culture.
        /// </summary>
        public static string SubstringBefore( this string @this, string value, StringComparison comparison, string fallback )
        {
            var index = @this.IndexOf( value, comparison );
            if ( index >= 0 )
                return @this.Substring( 0, index );

            return fallback;
        }

        public static string SubstringBefore( this string @this, string value, string fallbackValue = null )
        {
            var index = @this.IndexOf( value );
            if ( index < 0 )
                return fallbackValue;
            
            return @this.Substring( 0, index );
        }

        /// <summary>
        /// Returns the smallest index at which any value occurs: indexes of -1 become null, Min
        /// over nullable ints ignores nulls and gives null when nothing was found, and null maps to
        /// -1. "a-b_c" with "_" and "-" gives 1.
        /// </summary>
        public static int IndexOfAny( this string @this, params string[] values )
        {
            var indexOf = values.Select( o => @this.IndexOf( o ) ).Min( o => o >= 0 ? o : (int?) null );
            return indexOf != null ? indexOf.GetValueOrDefault() : -1;
        }

        /// <summary>
        /// Returns null rather than a fallback when no value occurs, which ToMetaArtistArtDisplay
        /// pairs with ?? to keep the whole text.
        /// </summary>
        public static string SubstringBeforeAny( this string @this, params string[] values )
        {
            var firstMatchIndex = @this.IndexOfAny( values );
            if ( firstMatchIndex < 0 )
                return null;

            return @this.Substring( 0, firstMatchIndex );
        }

        /// <summary>
        /// Cuts at the last occurrence instead of the first: "a.b.c" with "." gives "a.b".
        /// </summary>
        public static string SubstringBeforeLast( this string @this, string value, string fallbackValue = null )
        {
            var index = @this.LastIndexOf( value );
            if ( index < 0 )
                return fallbackValue;

            return @this.Substring( 0, index );
        }

        public static string SubstringBefore( this string @this, char value, string fallbackValue = null )
        {
            var index = @this.IndexOf( value );
            if ( index < 0 )
                return fallbackValue;

            return @this.Substring( 0, index );
        }

        /// <summary>
        /// Takes the text after the first after, then the part of that before the first before;
        /// fallback is returned when either is missing. "a[b]c" with "[" and "]" gives "b".
        /// </summary>
        public static string SubstringBetween( this string @this, string after, string before, string fallback = null )
        {
            return @this.SubstringAfter( after, null )?.SubstringBefore( before, null ) ?? fallback;
        }

        /// <summary>
        /// Text after the first occurrence of value; an empty value is found at index 0, so the
        /// whole string is returned.
        /// </summary>
        public static string SubstringAfter( this string @this, string value, string fallback = null )
        {
            var index = @this.IndexOf( value );
            if ( index < 0 )
                return fallback;

            return @this.Substring( index + value.Length );
        }

        public static string SubstringAfterLast( this string @this, string value, string fallback = null )
        {
            var index = @this.LastIndexOf( value );
            if ( index < 0 )
                return fallback;

            return @this.Substring( index + value.Length );
        }

        /// <summary>
        /// The values are single characters, so exactly one character is skipped past the found
        /// position: "a/b\c" with '/' and '\' gives "c".
        /// </summary>
        public static string SubstringAfterLastAny( this string @this, char[] values, string fallback = null )
        {
            var index = @this.LastIndexOfAny( values );
            if ( index < 0 )
                return fallback;

            return @this.Substring( index + 1 );
        }

        public static string SubstringAfter( this string @this, char value, string fallback = null )
        {
            var index = @this.IndexOf( value );
            if ( index < 0 )
                return fallback;

            return @this.Substring( index + 1 );

        }

        /// <summary>
        /// Trims first so trailing line breaks do not produce an empty last line, then keeps the
        /// text after the final line feed, or the whole trimmed text when there is none.
        /// </summary>
        public static string LastLine( this string @this )
        {
            return @this.Trim().X( o => o.SubstringAfterLast( "\n", o ) );
        }

        /// <summary>
        /// "\r\n" is listed first so a CRLF pair splits once instead of leaving a stray "\r"; empty
        /// entries are kept, so "a\n" yields "a" and "".
        /// </summary>
        public static string[] SplitSingleLineBreak( this string @this )
        {
            return @this.Split( new[] { "\r\n", "\n" }, StringSplitOptions.None );
        }

        /// <summary>
        /// Splits on the first two line breaks of any longer run and drops empty pieces, so
        /// "a\n\n\nb" yields "a" and "\nb".
        /// </summary>
        public static string[] SplitDoubleLineBreak( this string @this )
        {
            return @this.Split( new[] { "\r\n\r\n", "\n\n" }, StringSplitOptions.RemoveEmptyEntries );
        }

        public static string Wrap( this string @this, string left, string right )
        {
            return left + @this + right;
        }

        public static string Wrap( this string @this, char left, char right )
        {
            return $"{left}{@this}{right}";
        }

        public static string Pad( this string @this, int width )
        {
            // The extra width is split, with the left side taking the larger half. For example,
            // "ab" padded to 7 gives 3 spaces on the left and 2 on the right. A string wider than
            // width is returned unchanged.
            return @this.PadLeft( width - ( width - @this.Length ) / 2 ).PadRight( width );
        }

        public static string Pad( this string @this, int width, char paddingChar )
        {
            return @this.PadLeft( width - ( width - @this.Length ) / 2, paddingChar ).PadRight( width, paddingChar );
        }

        /// <summary>
        /// location scales the left padding width: 0 gives PadLeft(0) and so left alignment, the
        /// cast truncates toward zero, and Math.Max turns negative widths into 0 before PadRight
        /// fills up to width.
        /// </summary>
        public static string Pad( this string @this, int width, float location, char paddingChar )
        {
            return @this.PadLeft( Math.Max( 0,
                    (int) ( ( width - ( width - @this.Length ).DivRoundedUp( 2 ) ) * location * 2f ) ), paddingChar ).
                PadRight( width, paddingChar );
        }

        /// <summary>
        /// offset 0 centers; a positive offset puts exactly offset fill characters on the left, and
        /// a negative one ends the text |offset| characters before width. "ab" at width 10 gives "
        /// ab     " for offset 3 and "      ab  " for offset -2, PadRight completing the width.
        /// </summary>
        public static string Pad( this string @this, int width, int offset, char paddingChar )
        {
            return @this.PadLeft( offset == 0 ? width - ( width - @this.Length ).DivRoundedUp( 2 ) :
                offset > 0 ? offset + @this.Length : offset + width, paddingChar ).PadRight( width, paddingChar );
        }

        /// <summary>
        /// Swaps each bracket with its partner and each slash with the other slash; any other
        /// character maps to itself.
        /// </summary>
        public static char Mirror( this char @this )
        {
            switch ( @this )
            {
                case '[':
                    return ']';
                case ']':
                    return '[';
                case '(':
                    return ')';
                case ')':
                    return '(';
                case '{':
                    return '}';
                case '}':
                    return '{';
                case '<':
                    return '>';
                case '>':
                    return '<';
                case '/':
                    return '\\';
                case '\\':
                    return '/';
                default:
                    return @this;
            }
        }

        /// <summary>
        /// A negative count throws from the string constructor; zero gives an empty string.
        /// </summary>
        public static string Repeat( this char @this, int count )
        {
            return new string( @this, count );
        }

        /// <summary>
        /// Reverses the characters and then mirrors each one, so "[(" becomes ")]", the closing
        /// counterpart of the original.
        /// </summary>
        public static string Mirror( this string @this )
        {
            return new string( @this.Reverse().Select( Mirror ).ToArray() );
        }

        /// <summary>
        /// Appends the mirrored form of value, so "x".Wrap("[(") gives "[(x)]"; a null value adds
        /// nothing on either side.
        /// </summary>
        public static string Wrap( this string @this, string value )
        {
            return value + @this + value?.Mirror();
        }

        public static string Wrap( this string @this, char value )
        {
            return ( value + @this + value.Mirror() );
        }

        public static string Prepend( this string @this, string left )
        {
            return left + @this;
        }

        public static string Append( this string @this, string right )
        {
            return @this + right;
        }

#region Many-to-One Replacements

        public static string NullIfWhitespace( this string @this )
        {
            return !string.IsNullOrWhiteSpace( @this ) ? @this : null;
        }

        /// <summary>
        /// Replaces, inside a builder, each character found in values; null or empty input is
        /// returned as is.
        /// </summary>
        public static string Replace( this string @this, char[] values, char replacement )
        {
            if ( !string.IsNullOrEmpty( @this ) )
            {
                var builder = new StringBuilder( @this );
                foreach ( var index in Enumerable.Range( 0, builder.Length ) )
                    if ( values.Contains( builder[ index ] ) )
                        builder[ index ] = replacement;

                @this = builder.ToString();
            }

            return @this;
        }

        /// <summary>
        /// Duplicate values are dropped first using ordinal equality, and the rest are applied in
        /// order, each over the output of the previous one.
        /// </summary>
        public static string Replace( this string @this, string[] values, StringComparison comparison, string replacement )
        {
            if ( !string.IsNullOrEmpty( @this ) )
                foreach ( var v in values.Distinct() )
                    @this = @this.Replace( v, comparison, replacement );

            return @this;
        }

        /// <summary>
        /// Works backwards from the last match: each LastIndexOf resumes just before the match it
        /// replaced, so earlier indexes stay valid and the inserted replacement is not searched
        /// again. Under OrdinalIgnoreCase, "Foo foo" with "FOO" and "x" becomes "x x". A null or
        /// empty value leaves the input unchanged.
        /// </summary>
        public static string Replace( this string @this, string value, StringComparison comparison, string replacement )
        {
            if ( !string.IsNullOrEmpty( @this ) && !string.IsNullOrEmpty( value ) )
                for ( var indexOf = @this.LastIndexOf( value, comparison );
                      indexOf >= 0;
                      indexOf = indexOf > 0 ? @this.LastIndexOf( value, indexOf - 1, comparison ) : -1 )
                    @this = @this.Substring( 0, indexOf ) + replacement + @this.Substring( indexOf + value.Length );

            return @this;
        }

#endregion

        /// <summary>
        /// Keeps only letters, digits and underscores, Unicode letters included, behind a leading
        /// '#': "rock &amp; roll" becomes "#rockroll".
        /// </summary>
        public static string ToHashTag( this string @this )
        {
            return new string( new[] { '#' }.Concat( @this.Where( c => char.IsLetterOrDigit( c ) || c == '_' ) )
                .ToArray() );
        }

        /// <summary>
        /// Replaces the whitespace before a final single non-space character with a no-break space,
        /// so in "Part 2" the "2" is joined to "Part" by U+00A0 and no line break can fall between
        /// them.
        /// </summary>
        public static string PreventOrphanedSingleChar( this string @this )
        {
            return Regex.Replace( @this, @"\s+(?=\S$)", NbspString,
                RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// Formats an artist name as display lines: title-case it, then split off trailing
        /// alternate text. Outside alt mode, a name not starting with "and the " or "&amp; the " is
        /// cut before the first of those, so "Alpha and the Gammas" becomes "ALPHA ". In alt mode
        /// the "and the" part goes on one line and the alternate text on the next, and null is
        /// returned when both are empty. Finally " - " and a mid-name "and the" start new lines and
        /// runs of blank lines collapse.
        /// </summary>
        public static string ToMetaArtistArtDisplay( this string @this, bool alt = false )
        {
            var options = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant;

            // Must run before the "and the " tests: when the text has any capital letter,
            // ToUpperTitle uppercases ordinary words but lowercases "and" and "the" that are
            // neither first nor last, which lets the lowercase literals match.
            @this = @this.ToUpperTitle();
            // A trailing " (...)" or " [...]", or a tribute clause, moves into alternateText,
            // which is used only in alt mode.
            @this = @this.RemoveAlternateText( out var alternateText );

            if ( alt )
            {
                // With ?. a null at any step makes its whole chain null, so ?? falls through to
                // the "& the " form and prefix can end up null.
                var prefix = @this.NullIf( o => o.StartsWith( "and the " ) )?.SubstringAfter( "and the " )?.
                                  Prepend( "and the " ) ??
                             @this.NullIf( o => o.StartsWith( "& the " ) )?.SubstringAfter( "& the " )?.
                                 Prepend( "& the " );

                // Concatenating a null prefix or alternate text gives empty text, so Trim removes
                // the lone line break and NullIfWhitespace turns an empty result into the null
                // return.
                @this = ( prefix + Environment.NewLine + alternateText ).Trim().NullIfWhitespace();
                if ( @this == null )
                    return null;
            }
            else if ( !@this.StartsWithAny( StringComparison.Ordinal, "and the ", "& the " ) )
                @this = @this.SubstringBeforeAny( "and the ", "& the " ) ?? @this;


            // Each " - " separator becomes a line break, its spaces included.
            @this = @this.Replace( " - ", Environment.NewLine );
            // Puts a line break in front of "and the" or "& the" when a word and whitespace
            // precede it and a word follows; the whitespace before it stays at the end of the
            // previous line.
            @this = Regex.Replace( @this, @"(?<=\S+\s+)(and|&)\s+the(?=\s+\S+)",
                o => Environment.NewLine + o.Value, options );
            {
                // Break the line before a standalone ampersand.
                @this = Regex.Replace( @this, @"(\s+(?=&\s+))", Environment.NewLine,
                    RegexOptions.Compiled | RegexOptions.CultureInvariant );
            }
            // A line break followed by one or more further line breaks, with any whitespace around
            // them, becomes a single line break, so no empty lines remain; a single line break is
            // untouched.
            @this = Regex.Replace( @this, @"(\s*\r?\n)((\s*\r?\n\s*)+)", match => Environment.NewLine, options );

            return @this;
        }

        /// <summary>
        /// Formats a venue: lowercase everything, restore capitals only for dotted initialisms,
        /// drop dots, break lines at separators such as " / ", "~", dashes, colons, semicolons,
        /// commas not followed by a digit and before " &amp; ", rejoin lines starting with a one-
        /// or two-character word, put alternate text on its own line and prefix "@ ". "Town Hall -
        /// N.Y.C." becomes "@ town hall" and "NYC" on the next line.
        /// </summary>
        public static string ToMetaVenueArtDisplay( this string @this )
        {
            // Because everything is lowercased here, the dotted initialisms uppercased next are
            // the only capitals that reach the output.
            @this = @this.ToLowerInvariant();
            // Cap initialisms.
            @this = Regex.Replace(@this, @"(^|\b)(\S\s*\.){2,}(\W|\b|$)", o => o.Value.ToUpperInvariant(), RegexOptions.Compiled | RegexOptions.CultureInvariant);
            // Remove punctuation.
            @this = @this.RemoveAny( new[] { '.' } );
            // Split lines.
            @this = Regex.Replace( @this, @"(\s+/\s+|\s*~\s*|\s+-\s*|\s*-\s+|\s+:+\s*|\s*:+\s+|;\s*|(,(?!\d)\s*)|\s+(?=&\s+))", Environment.NewLine, RegexOptions.Compiled | RegexOptions.CultureInvariant );
            // Join lines that start with a word of one or two characters.
            @this = Regex.Replace( @this, @"(\s*\r?\n\s*)(?=\S{1,2}(\b|$))", match => " ", RegexOptions.Compiled | RegexOptions.CultureInvariant );
            // Appends any trailing bracketed or tribute text on its own line; with none, the null
            // from ?. adds nothing to the concatenation.
            @this = @this.RemoveAlternateText( out var alternateText ) + alternateText?.Prepend( Environment.NewLine );
            // " @ " inside the name becomes a new line starting with "at ".
            @this = @this.Replace( " @ ", Environment.NewLine + "at " );
            // Remove single empty lines.
            @this = Regex.Replace( @this, @"(\s*\r?\n)((\s*\r?\n\s*)+)", match => Environment.NewLine, RegexOptions.Compiled | RegexOptions.CultureInvariant );
            return "@ " + @this;
        }

        /// <summary>
        /// Uppercases the listed words only as whole words spelled exactly as given, since
        /// ToUpperSpecificWords matches case-sensitively: "sbd" becomes "SBD" but "Sbd" is left
        /// alone.
        /// </summary>
        public static string ToMetaNotesArtDisplay( this string @this )
        {
            return @this.ToUpperSpecificWords( "sbd", "dsbd", "mtx", "dmtx", "soundboard", "matrix", "dmatrix", "fm", "prefm" );
        }

        /// <summary>
        /// Encodes each UTF-16 char on its own as UTF-8 and prints its bytes as dash-joined hex,
        /// with a space between chars: "aé" gives "61 C3-A9". A lone surrogate half goes through
        /// the encoder's replacement fallback, so each half of a pair prints EF-BF-BD.
        /// </summary>
        public static string ToDiagnosticHexString( this string @this )
        {
            return string.Join( " ",
                @this.Select( o => Encoding.UTF8.GetBytes( new[] { o } ) ).Select( o => BitConverter.ToString( o ) ) );
        }

        public static string EscapeUriDataString( this string @this )
        {
            return Uri.EscapeDataString( @this );
        }

        public static string UnescapeUriDataString( this string @this )
        {
            return Uri.UnescapeDataString( @this );
        }

        /// <summary>
        /// Each unbroken run of the listed character sequences, in any mix and length, becomes one
        /// apostrophe; every \xNN escape in the pattern stands for one character, not a byte.
        /// </summary>
        public static string FixMangledQuotes( this string @this )
        {
            return Regex.Replace( @this, @"((\xC3\x82|\xC2\x92|\xC3\x83|\xC2\x83|\xC2\x82|\xEF\xBF\xBD|\uFFFD)+)", "'",
                RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// Replaces a block of tool output, from one of the listed header words across lines to a
        /// one-line parenthesized note holding a number and "files", with two line breaks,
        /// absorbing whitespace on both sides. The middle part is greedy, so the block extends to
        /// the last such note in the text.
        /// </summary>
        public static string RemoveShnToolOutput( this string @this )
        {
            var options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled |
                          RegexOptions.CultureInvariant;
            // Pattern covers the following outputs.
            // "shntool len .flac"
            // "shntool output .flac"
            // "shntool result .flac"
            // "shntool length expanded size cdr .ape"
            // "shntool info .ape"
            return Regex.Replace( @this,
                @"((\s|\r|\n)*)((shntool\s+(output|result|info|len))|(length\s+expanded\s+size\s+cdr\s+))((.|\r|\n)*)\(.*\d+\s+files.*\)((\s|\r|\n)*)",
                Environment.NewLine + Environment.NewLine, options );
        }

        public static string RemoveFlacFingerprints( this string @this )
        {
            var options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled |
                          RegexOptions.CultureInvariant;
            // Removes a token containing ".flac" followed by a colon and 32 non-space characters,
            // plus the whitespace after it; the lookbehind can match zero characters, so no
            // whitespace is needed in front.
            @this = Regex.Replace( @this, @"(?<=(\s|\r|\n)*)(\S)+\.flac(\S)*:(\S){32}((\s|\r|\n)*)", "", options );
            // Removes the heading "flac fingerprint" or "flac fingerprints", an optional colon and
            // the whitespace after it, ignoring case.
            @this = Regex.Replace( @this, @"(?<=(\s|\r|\n)*)flac(\s)+fingerprint(s)?(\s)*(:)?((\s|\r|\n)*)", "", options );
            return @this;
        }

        /// <summary>
        /// Words kept lowercase inside titles; ToUpperTitle, ToStartCase and
        /// LowerNonCapitalizedWords compare against them ignoring case.
        /// </summary>
        public static IEnumerable<string> NonCapitalizedTitleWords()
        {
            yield return "a";
            yield return "an";
            yield return "the";
            yield return "at";
            yield return "by";
            yield return "for";
            yield return "in";
            yield return "of";
            yield return "on";
            yield return "to";
            yield return "up";
            yield return "and";
            yield return "as";
            yield return "but";
            yield return "it";
            yield return "or";
            yield return "nor";
        }

        /// <summary>
        /// Ordinal endings that ToUpperTitle treats specially: lowercased after a digit, uppercased
        /// at the start of the text or before a dot.
        /// </summary>
        public static IEnumerable<string> NumericalPlaceSuffix()
        {
            yield return "st";
            yield return "nd";
            yield return "rd";
            yield return "th";
        }

        /// <summary>
        /// Uppercases the first character and every letter following a non-letter, leaving all
        /// other characters as they are; digits count as non-letters, so "o'neil 3rd" becomes
        /// "O'Neil 3Rd". char.ToUpper uses the current culture.
        /// </summary>
        public static string ToTitle( this string @this )
        {
            if ( @this.Length == 0 )
                return string.Empty;

            var buffer = @this.ToCharArray();
            buffer[ 0 ] = char.ToUpper( buffer[ 0 ] );
            var first = false;
            // first records whether the previous character was a non-letter; a letter after one is
            // uppercased and clears it.
            foreach ( var index in Enumerable.Range( 1, buffer.Length - 1 ) )
            {
                var t = buffer[ index ];
                if ( first && char.IsLetter( t ) )
                {
                    buffer[ index ] = char.ToUpper( t );
                    first = false;
                }
                else
                    first = !char.IsLetter( t );
            }

            return new string( buffer );
        }

        /// <summary>
        /// Uppercases whole words, except stop words that are neither first nor last, which are
        /// lowercased, and ordinal endings, which follow their own rule: "Best OF the Rest" becomes
        /// "BEST of the REST". Input with no capital letter at all is returned unchanged, as is
        /// null or whitespace.
        /// </summary>
        public static string ToUpperTitle( this string @this )
        {
            if ( !string.IsNullOrWhiteSpace( @this ) )
            {
                var chars = @this.ToCharArray();
                var isUpper = false;
                // The inner loop leaves i on the first non-letter after a word and the outer i++
                // then skips it, which is harmless because a non-letter never starts a word.
                for ( int i = 0; i < chars.Length; i++ )
                {
                    // Find Words.
                    if ( char.IsLetter( chars[ i ] ) )
                    {
                        // Determine if already upper'd to skip updating
                        if ( char.IsUpper( chars[ i ] ) )
                            isUpper = true;

                        var firstCharacterIndex = i;
                        var wordLength = 1;
                        // Category 'word'
                        for ( ++i; i < chars.Length && char.IsLetter( chars[ i ] ); i++ )
                        {
                            // Determine if already upper'd to skip updating
                            if ( char.IsUpper( chars[ i ] ) )
                                isUpper = true;

                            wordLength++;
                        }

                        // Words that are neither stop words nor ordinal endings are uppercased
                        // from their end back to their last capital letter, so "Rest" becomes
                        // "REST" but "deLuxe" becomes "deLUXE".
                        var word = new string( chars, firstCharacterIndex, wordLength );

                        // Category Stop Words
                        if ( firstCharacterIndex > 0 && firstCharacterIndex + wordLength < @this.Length &&
                             word.EqualsAny( StringComparison.OrdinalIgnoreCase, NonCapitalizedTitleWords() ) )
                        {
                            // The bounds check above guarantees a character after the word, so
                            // this test stays inside the string; a lone "a" directly before
                            // punctuation is uppercased, so "Plan a, Then" gives "PLAN A, THEN".
                            if ( char.IsPunctuation( @this, firstCharacterIndex + wordLength ) &&
                                 string.Equals( word, "a", StringComparison.OrdinalIgnoreCase ) )
                            {
                                Array.Copy( word.ToUpperInvariant().ToCharArray(), 0, chars, firstCharacterIndex,
                                    wordLength );
                                continue;
                            }
                            Array.Copy( word.ToLowerInvariant().ToCharArray(), 0, chars, firstCharacterIndex, wordLength );
                            continue;
                        }

                        // Category Ordinal Number
                        if ( word.EqualsAny( StringComparison.OrdinalIgnoreCase, NumericalPlaceSuffix() ) )
                        {
                            // Uppercased when it starts the string or is followed by '.'; testing
                            // index 0 first also keeps the digit check below from reading before
                            // the string.
                            if ( firstCharacterIndex == 0 ||
                                 firstCharacterIndex + wordLength < @this.Length &&
                                 @this[ firstCharacterIndex + wordLength ] == '.' )
                            {
                                Array.Copy( word.ToUpperInvariant().ToCharArray(), 0, chars, firstCharacterIndex,
                                    wordLength );
                                continue;
                            }

                            // Directly after a digit the ending is lowercased, so "21ST" becomes
                            // "21st".
                            if ( char.IsDigit( @this[ firstCharacterIndex - 1 ] ) )
                            {
                                Array.Copy( word.ToLowerInvariant().ToCharArray(), 0, chars, firstCharacterIndex,
                                    wordLength );
                                continue;
                            }

                            // Any other ordinal ending is left exactly as written.
                            continue;
                        }


                        // Category Initialism
                        for ( int j = word.Length - 1; j >= 0 && char.IsLower( word[ j ] ); j-- )
                            chars[ firstCharacterIndex + j ] = char.ToUpperInvariant( word[ j ] );
                    }
                }

                // isUpper is set by any capital letter in the input and never reset, so
                // all-lowercase input discards every change and returns the original instance.
                return isUpper ? new string( chars ) : @this;
            }

            return @this;
        }

        /// <summary>
        /// Splits on single spaces, lowercases stop words wherever they are, the first word
        /// included, and gives every other word one capital followed by lowercase: "THE best OF"
        /// becomes "the Best of", and doubled spaces survive as empty pieces.
        /// </summary>
        public static string ToStartCase( this string @this )
        {
            return string.Join( " ",
                @this.Split( ' ' ).Select( a =>
                    a.Length > 0
                        ? a.EqualsAny( StringComparison.OrdinalIgnoreCase, NonCapitalizedTitleWords() )
                            ? a.ToLowerInvariant()
                            : a.Substring( 0, 1 ).ToUpperInvariant() + a.Substring( 1, a.Length - 1 ).ToLowerInvariant()
                        : "" ) );
        }

        /// <summary>
        /// Each character independently gets a Next(2) draw: 0 uppercases it and 1 lowercases it,
        /// both culture-invariantly.
        /// </summary>
        public static string ToRansomNoteCase( this string @this )
        {
            var builder = new StringBuilder( @this );
            foreach ( var index in Enumerable.Range( 0, builder.Length ) )
                builder[ index ] =
                    Static<Random>.Do( o => o.Next( 2 ) ) == 0
                        ? char.ToUpperInvariant( builder[ index ] )
                        : char.ToLowerInvariant( builder[ index ] );

            return builder.ToString();
        }

        /// <summary>
        /// Keeps ASCII letters and digits only; accented letters, spaces and punctuation are all
        /// removed.
        /// </summary>
        public static string ToAlphaNumericOnly( this string @this )
        {
            return Regex.Replace( @this, @"[^A-Za-z0-9]+", "", RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// Each run of characters other than ASCII letters and digits becomes one dash, and dashes
        /// at the ends are trimmed: "Hello, World!" gives "Hello-World"; case is kept.
        /// </summary>
        public static string ToKebabForNonAlphaNumeric( this string @this )
        {
            return Regex.Replace( @this, @"[^A-Za-z0-9]+", "-", RegexOptions.Compiled | RegexOptions.CultureInvariant )
                .Trim( '-' );
        }

        public static string ToSpaceForDash( this string @this )
        {
            return @this.Replace( '-', ' ' );
        }

        public static string ToPaddedDash( this string @this )
        {
            return @this.Replace( "-", " - " );
        }

        /// <summary>
        /// Same as the dash version with a space: "Hello, World!" gives "Hello World".
        /// </summary>
        public static string ToWhiteSpaceForNonAlphaNumeric( this string @this )
        {
            return Regex.Replace( @this, @"[^A-Za-z0-9]+", " ", RegexOptions.Compiled | RegexOptions.CultureInvariant )
                .Trim( ' ' );
        }

        /// <summary>
        /// Appends " [2]", " [3]" and so on to the original text until the result is not in items:
        /// with items "A" and "A [2]", "A" becomes "A [3]".
        /// </summary>
        public static string ToUnique( this string @this, ICollection<string> items )
        {
            var result = @this;
            for ( var i = 2; items.Contains( result ); i++ )
                result = @this + $" [{i}]";

            return result;
        }

        /// <summary>
        /// A null sequence gives false; a null entry equals only a null value.
        /// </summary>
        public static bool AnyEquals( this IEnumerable<string> @this, StringComparison comparisonType, string value )
        {
            return @this?.Any( o => string.Equals( o, value, comparisonType ) ) ?? false;
        }

        public static bool EqualsAny( this string @this, StringComparison comparisonType, params string[] values )
        {
            return values?.Any( value => string.Equals( @this, value, comparisonType ) ) ?? false;
        }

        /// <summary>
        /// Null entries are skipped and a null array gives false.
        /// </summary>
        public static bool StartsWithAny( this string @this, StringComparison comparisonType, params string[] values )
        {
            return values?.Where( o => o != null ).Any( value => @this.StartsWith( value, comparisonType ) ) ?? false;
        }

        /// <summary>
        /// FirstOrDefault yields '\0' for an empty string, so an empty string counts as starting
        /// with '\0'.
        /// </summary>
        public static bool StartsWith( this string @this, char value )
        {
            return @this.FirstOrDefault() == value;
        }

        public static bool EndsWithAny( this string @this, StringComparison comparisonType,
            params string[] values )
        {
            return @this.EndsWithAny( comparisonType, values?.AsEnumerable() );
        }

        /// <summary>
        /// A null collection gives false and null entries are skipped.
        /// </summary>
        public static bool EndsWithAny( this string @this, StringComparison comparisonType,
            IEnumerable<string> values )
        {
            return values?.Any( o => o != null && @this.EndsWith( o, comparisonType ) ) ?? false;
        }

        /// <summary>
        /// Compares ignoring case with ordinal rules by forwarding to the IEnumerable overload.
        /// </summary>
        public static bool EqualsAny( this string @this, params string[] values )
        {
            return @this.EqualsAny( StringComparison.OrdinalIgnoreCase, values.AsEnumerable() );
        }

        public static bool EqualsAny( this string @this, StringComparison comparisonType,
            IEnumerable<string> values )
        {
            foreach ( var value in values )
                if ( string.Equals( @this, value, comparisonType ) )
                    return true;

            return false;
        }

        public static bool ContainsAny( this string @this, params string[] values )
        {
            return @this.ContainsAny( values.AsEnumerable() );
        }

        /// <summary>
        /// Case-insensitive ordinal substring test; an empty value always matches because IndexOf
        /// finds it at 0.
        /// </summary>
        public static bool ContainsAny( this string @this, IEnumerable<string> values )
        {
            foreach ( var value in values )
                if ( @this.IndexOf( value, StringComparison.OrdinalIgnoreCase ) >= 0 )
                    return true;

            return false;
        }
        
        public static bool ContainsAny( this string @this, params char[] chars )
        {
            return @this.IndexOfAny( chars ) >= 0;
        }

        /// <summary>
        /// A null value gives false instead of reaching IndexOf.
        /// </summary>
        public static bool Contains( this string @this, StringComparison comparisonType,
            string value )
        {
            if ( value == null )
                return false;

            return @this.IndexOf( value, comparisonType ) >= 0;
        }

        public static bool ContainsAny( this string @this, StringComparison comparisonType,
            params string[] values )
        {
            if ( values == null )
                return false;

            return values.Any( value => @this.IndexOf( value, comparisonType ) >= 0 );
        }

        /// <summary>
        /// Trims trailing whitespace and adds "." unless the text already ends in '.', '?' or '!':
        /// "Done  " gives "Done.". Text already ending that way is returned untrimmed, and null or
        /// whitespace comes back as is.
        /// </summary>
        public static string Punctuate( this string @this )
        {
            if ( !string.IsNullOrWhiteSpace( @this ) )
            {
                var trim = @this.TrimEnd();
                if ( !trim.EndsWithAny( StringComparison.OrdinalIgnoreCase, ".", "?", "!" ) )
                    return trim + ".";
            }

            return @this;
        }

        /// <summary>
        /// Splits after '.', '!' or '?' when the two characters before it are a non-space and a
        /// letter, digit, closing bracket or quote, and the next word starts with a capital. Pieces
        /// without a space, or ending in one of Abbreviations, are held in part and joined to the
        /// next piece. "Ask the Dr. Then rest. Ok." yields "Ask the Dr. Then rest." and "Ok.".
        /// </summary>
        public static IEnumerable<string> Sentences( this string @this )
        {
            string part = null;
            foreach ( var sentence in Regex.Split( @this,
                @"(?<=[^\s][\)\]'""A-Za-z0-9][\.\!\?])\s+(?=[A-Z])" ) )
                if ( !sentence.Contains( " " ) || // Ignore pure abbreviations
                     sentence.EndsWithAny( StringComparison.Ordinal, Abbreviations() ) )
                    part = part != null ? part + " " + sentence : sentence;
                else
                {
                    if ( part != null )
                    {
                        yield return part + " " + sentence;
                        part = null;
                    }
                    else
                        yield return sentence;
                }

            // Whatever is still held at the end, such as a final one-word piece, is emitted on its
            // own.
            if ( part != null )
                yield return part;
        }

        /// <summary>
        /// Replaces &amp;, &lt;, &gt;, double and single quotes with their five named XML entities
        /// in one pass.
        /// </summary>
        public static string XmlEncode( this string @this )
        {
            return RegexEncoding.Value.Replace( @this, XmlEncodingMatch );
        }

        /// <summary>
        /// Same as XmlEncode except that the apostrophe is written as "&amp;#39;".
        /// </summary>
        public static string HtmlEncode( this string @this )
        {
            return RegexEncoding.Value.Replace( @this, HtmlEncodingMatch );
        }

        public static void XmlEncode( this string @this, TextWriter output )
        {
            output.Write( @this.XmlEncode() );
        }

        public static string XmlDecode( this string @this )
        {
            return RegexDecoding.Value.Replace( @this, XmlDecodingMatch );
        }

        public static void XmlDecode( this string @this, TextWriter output )
        {
            output.Write( @this.XmlDecode() );
        }

        /// <summary>
        /// Character references keep CR and LF intact inside an attribute value, where XML
        /// attribute-value normalization would turn literal line breaks into spaces.
        /// </summary>
        public static string XmlEncodeAttributeNewLine( this string @this )
        {
            return @this.Replace( "\r", "&#xD;" ).Replace( "\n", "&#xA;" );
        }

        /// <summary>
        /// Decoding runs after the tags are gone, so encoded text like "&amp;lt;b&amp;gt;" ends up
        /// as a visible "&lt;b&gt;" instead of being stripped as a tag.
        /// </summary>
        public static string RemoveHtmlTags( this string @this )
        {
            return RemoveHtmlTagsManaged( @this ).XmlDecode();
        }

        /// <summary>
        /// Copies characters outside angle-bracket tags into a buffer sized to the input, which the
        /// output never exceeds. A '&gt;' outside a tag is kept, while a '&lt;' that is never
        /// closed drops everything after it: "a&lt;b&gt;c&gt;d&lt;e" gives "ac&gt;d".
        /// </summary>
        private static string RemoveHtmlTagsManaged( this string @this )
        {
            var chars = new char[ @this.Length ];
            var i = 0;
            var lastTag = false;
            foreach ( char c in @this )
                switch ( c )
                {
                    // Presume getting inside a 'tag' is a 'left tag'.
                    case '<':
                        // We entered a tag...
                        lastTag = true;
                        break;
                    // Presume getting outside a tag is a 'right tag'.
                    case '>':
                        if ( lastTag )
                        {
                            // An actual tag.
                            lastTag = false;
                            continue;
                        }

                        // A stray right bracket outside of a tag.
                        chars[ i++ ] = c;
                        break;

                    default:
                        // Characters inside a tag are dropped, a further '<' included since it
                        // only sets lastTag again.
                        if ( lastTag )
                            break;

                        chars[ i++ ] = c;

                        break;
                }

            return new string( chars, 0, i );
        }

        /// <summary>
        /// Puts a line break before opening div, p, li, ol, br and tr tags and a space before th
        /// and td tags, so text from separate blocks or cells stays apart once RemoveHtmlTags drops
        /// the tags. The tag name must be followed by whitespace or '&gt;', so "&lt;pre&gt;" is not
        /// touched.
        /// </summary>
        public static string InjectWhiteSpaceInHtml( this string @this )
        {
            var options = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant;
            @this = Regex.Replace( @this, @"\<((div)|(p)|(li)|(ol)|(br)|(tr))(\s+[^\>]*)*\>",
                o => Environment.NewLine + o.Value, options );
            @this = Regex.Replace( @this, @"\<((th)|(td))(\s+[^\>]*)*\>",
                o => " " + o.Value, options );

            return @this;
        }

        public static string RemoveComments( this string @this )
        {
            var pattern = String.Join( "|",
                new[]
                {
                    @"/\*(.*?)\*/", // Match everything between comment Indicators. Safe enough. Unless there is a comment in a string. - Accept.
                    @"//(.*?)\r?\n", // Match everything after a line comment, until a new line. Unsafe. Matches comments in Strings. Comment tags in Strings almost certainly exist, if http is one - Accept.
                    @"""((\\[^\n]|[^""\n])*)""", // Match everything inside string literals.
                    @"@(""[^""]*"")+" // Match everything inside verbatim literals (with double quote escaping).
                } );

            Regex regex = new Regex( pattern, RegexOptions.Singleline );

            MatchEvaluator evaluator = match =>
            {
                // Line comments become a line break so the code after them keeps its own line,
                // block comments disappear, and literals are returned as matched.
                if ( match.Value.StartsWith( "/*" ) ||
                     match.Value.StartsWith( "//" ) )
                    return match.Value.StartsWith( "//" ) ? Environment.NewLine : String.Empty;

                // Keep the literal strings
                return match.Value;
            };

            return regex.Replace( @this, evaluator );
        }

        /// <summary>
        /// Collapses each arrow-like run (optional '=', '-' or dash punctuation ending in '&gt;' or
        /// the other listed character), a spaced underscore or a trailing underscore into " → ",
        /// then trims: "A -&gt; B" becomes "A → B" and "Song _" becomes "Song →".
        /// </summary>
        public static string ApplyFancyArrows( this string @this )
        {
            return Regex.Replace( @this, @"((\s*\=*\-*(\p{Pd})*[\>\xBB]+\s*)|(\s+_\s+)|(\s*_$))+", " → ",
                RegexOptions.Compiled | RegexOptions.CultureInvariant ).Trim();
        }

        /// <summary>
        /// Turns the arrows from ApplyFancyArrows back into '&gt;', keeping the spaces around them.
        /// </summary>
        public static string ApplySimpleArrows( this string @this )
        {
            return @this.Replace( ArrowChar, '>' );
        }

        /// <summary>
        /// Replaces the listed words as whole words, ignoring case: the first pattern with "$#*!",
        /// the second with "[bleep]"; in a .NET replacement string "$#" is not a valid
        /// substitution, so it is inserted literally.
        /// </summary>
        public static string DeCarlinize( this string @this )
        {
            var options = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant;
            @this = Regex.Replace( @this, @"\bshit\b", "$#*!", options );
            @this = Regex.Replace( @this, @"\b((piss)|(fuck(er|ing)?)|(cunt)|(cock[\s-]?sucker)|(mother[\s-]?fucker)|(tits))\b", "[bleep]", options );
            return @this;
        }

        public static string Jumble( this string @this )
        {
            return new string( @this.Shuffle().ToArray() );
        }

        public static string Obscure( this string @this, string mask )
        {
            var offset = Static<Random>.Do( o => o.Next( mask.Length ) );
            // Each non-whitespace character is replaced by mask[(Index + offset) % mask.Length],
            // offset being drawn once per call from Next(mask.Length); whitespace is kept, so word
            // lengths and spacing survive.
            return new string( @this.Indexed().Select( o => char.IsWhiteSpace( o.Value ) ? o.Value : mask[ ( o.Index + offset ) % mask.Length ] ).ToArray() );
        }

        /// <summary>
        /// Returns the percent-decoded value of the first pair whose percent-decoded name equals
        /// name; '+' is not turned into a space. A pair needs a leading '?' or '&amp;', so
        /// "?a=1&amp;b=x%20y" gives "x y" for b but text without '?' finds nothing; null input or
        /// no match gives null.
        /// </summary>
        public static string GetQueryStringValue( this string @this, string name )
        {
            if ( !string.IsNullOrEmpty( @this ) )
                foreach ( Match match in RegexQueryStringNameValuePair.Value.Matches( @this ) )
                    if ( Uri.UnescapeDataString( match.Groups[ "name" ].Value ) == name )
                        return Uri.UnescapeDataString( match.Groups[ "value" ].Value );

            return null;
        }

        /// <summary>
        /// Uri.TryCreate gives null instead of an exception for text that is not a valid URI of the
        /// requested kind.
        /// </summary>
        public static Uri ToUri( this string @this, UriKind uriKind = UriKind.RelativeOrAbsolute )
        {
            return Uri.TryCreate( @this, uriKind, out var result ) ? result : null;
        }

        /// <summary>
        /// XPath 1.0 literals have no escape, so the text is delimited by double quotes if it has
        /// none, by single quotes otherwise, and when it holds both it is built with concat() with
        /// each double quote supplied as '"': He said "it's" gives concat("He said
        /// ",'"',"it's",'"',"").
        /// </summary>
        public static string ToXpathLiteral( this string @this )
        {
            if ( !@this.Contains( '"' ) )
                return "\"" + @this + '"';

            if ( !@this.Contains( '\'' ) )
                return "'" + @this + '\'';

            return "concat(\"" + @this.Replace( "\"", "\",'\"',\"" ) + "\")";
        }

        /// <summary>
        /// Doubles each double quote, wraps fields containing a quote or comma in quotes, and
        /// writes null as an empty field: the fields a,b, say "hi" and null encode to "a,b","say
        /// ""hi""", with the last field empty.
        /// </summary>
        public static string CsvEncode( params string[] record )
        {
            string[] csv = new string[ record.Length ];
            for ( int i = 0; i < record.Length; i++ )
            {
                csv[ i ] = record[ i ] != null ? record[ i ].Replace( "\"", "\"\"" ) : string.Empty;
                if ( csv[ i ].IndexOfAny( new[] { '"', ',' } ) >= 0 )
                    csv[ i ] = "\"" + csv[ i ] + "\"";
            }

            return string.Join( ",", csv );
        }

        public static string[] CsvDecode( this string @this )
        {
            // Splits only on commas outside quotes, so "a,b",x yields the fields a,b and x once
            // the quotes are stripped below.
            string[] result = RegexCsvFieldSeparators.Value.Split( @this );
            for ( int i = 0; i < result.Length; i++ )
            {
                // The surrounding quotes are stripped before doubled quotes are collapsed, so ""
                // decodes to an empty field and """" to a single quote.
                if ( result[ i ].StartsWith( "\"" ) && result[ i ].EndsWith( "\"" ) )
                    result[ i ] = result[ i ].Substring( 1, result[ i ].Length - 2 );
                else if ( result[ i ].StartsWith( ",\"" ) && result[ i ].EndsWith( "\"" ) )
                    result[ i ] = result[ i ].Substring( 2, result[ i ].Length - 3 );
                result[ i ] = result[ i ].Replace( "\"\"", "\"" );
            }

            return result;
        }

        /// <summary>
        /// Bracketing makes each LIKE wildcard or bracket character match itself, and single quotes
        /// are doubled for use inside a quoted SQL literal: 50%_off's gives 50[%][_]off''s. Only
        /// the content is produced; the caller adds the quotes and any intended wildcards.
        /// </summary>
        public static string ToSqlLikeLiteralContent( this string @this )
        {
            var result = new StringBuilder();
            foreach ( var value in @this )
                switch ( value )
                {
                    case '%': // Wildcard
                    case '*': // T-SQL alternative wildcard
                    case '[': // Character group
                    case ']': // Character group
                    case '_': // Single character
                        result.Append( '[' ).Append( value ).Append( ']' );
                        break;
                    case '\'': // String delimiter
                        result.Append( "''" );
                        break;
                    default:
                        result.Append( value );
                        break;
                }

            return result.ToString();
        }

        /// <summary>
        /// Integer runs are left-padded to 10 digits and fractional runs right-padded to 11
        /// characters including the dot, so "2.15" gives "0000000002.1500000000"; longer runs are
        /// kept as they are.
        /// </summary>
        private static string PadDigitsWithZeros( Match match )
        {
            return match.Value.StartsWith( "." ) ? match.Value.PadRight( 11, '0' ) : match.Value.PadLeft( 10, '0' );
        }

        /// <summary>
        /// Padding numbers to fixed widths makes ordinal comparison of the keys follow numeric
        /// order: "Track 9" and "Track 10" become "Track 0000000009" and "Track 0000000010".
        /// </summary>
        public static string ToSortKey( this string @this )
        {
            return RegexDigitsOrDecimalPlaces.Value.Replace( @this, PadDigitsWithZeros );
        }
        
        public static string GetSafeSharePointWikiTopic( string @this )
        {
            return RegexBadSharePointTopicCharacters.Value.Replace( @this, string.Empty );
        }

        /// <summary>
        /// Masks the text after "Pwd=" or "Password=", key matched ignoring case, up to the next
        /// ';' or the end with eight asterisks: "User=x;Password=abc;" becomes
        /// "User=x;Password=********;". An empty value also gets the mask.
        /// </summary>
        public static string HidePassword( this string @this )
        {
            return Regex.Replace( @this, @"(?<=(?i:(Pwd|Password)=)).*?(?=(;|$))", "********" );
        }

        /// <summary>
        /// A CDATA section cannot contain "]]&gt;", so each one is split across two sections:
        /// "a]]&gt;b" becomes "&lt;![CDATA[a]]]]&gt;&lt;![CDATA[&gt;b]]&gt;".
        /// </summary>
        public static string ToXmlCDATA( this string @this )
        {
            return @this.Replace( "]]>", "]]]]><![CDATA[>" ).Wrap( "<![CDATA[", "]]>" );
        }

        /// <summary>
        /// Quotes a char in C# style; ToLiteralContent backslash-escapes an apostrophe, so it
        /// becomes '\''.
        /// </summary>
        public static string ToLiteral( this char @this )
        {
            return @this.ToString().ToLiteralContent().Wrap( '\'' );
        }

        /// <summary>
        /// Null stays null; otherwise the escaped content is wrapped in double quotes.
        /// </summary>
        public static string ToLiteral( this string @this )
        {
            return @this?.ToLiteralContent().Wrap( '"' );
        }

        /// <summary>
        /// Backslash-escapes NUL and the seven control characters with letter escapes, plus both
        /// quote characters and the backslash itself; every other character, other control
        /// characters included, is copied unchanged. A tab becomes \t and a backslash becomes \\.
        /// </summary>
        public static string ToLiteralContent( this string @this )
        {
            if ( @this != null )
            {
                var builder = new StringBuilder( @this.Length );
                for ( var i = 0; i < @this.Length; i++ )
                {
                    var c = @this[ i ];
                    var escape = true;
                    switch ( c )
                    {
                        case '\0':
                            c = '0'; // Literal null
                            break;
                        case '\a':
                            c = 'a'; // BELL
                            break;
                        case '\b':
                            c = 'b'; // BACKSPACE
                            break;
                        case '\f':
                            c = 'f'; // FORM-FEED
                            break;
                        case '\n':
                            c = 'n'; // LINE-FEED
                            break;
                        case '\r':
                            c = 'r'; // RETURN
                            break;
                        case '\t':
                            c = 't'; // TAB
                            break;
                        case '\v':
                            c = 'v'; // VERTICAL-TAB
                            break;
                        // These fall through with escape still true, so the character itself is
                        // written after a backslash.
                        case '"':
                        case '\'':
                        case '\\':
                            break;
                        default:
                            escape = false;
                            break;
                    }

                    if ( escape )
                        builder.Append( '\\' );

                    builder.Append( c );
                }

                return builder.ToString();
            }

            return null;
        }
        
        public static string FromLiteralContent( this string @this )
        {
            if ( @this != null )
            {
                var builder = new StringBuilder( @this.Length );
                for ( int i = 0; i < @this.Length; i++ )
                {
                    char c = @this[ i ];
                    // Handle escape
                    if ( c == '\\' && ( i = i + 1 ) < @this.Length )
                    {
                        // The if condition already moved i past the backslash, so this reads the
                        // escaped character and the loop's i++ then moves beyond it.
                        c = @this[ i ];
                        switch ( c )
                        {
                            // Escaped character
                            case '0':
                                c = '\0';
                                break;
                            // Auditory notification
                            case 'a':
                                c = '\a';
                                break;
                            case 'b':
                                c = '\b';
                                break;
                            case 'f':
                                c = '\f';
                                break;
                            case 'n':
                                c = '\n';
                                break;
                            case 'r':
                                c = '\r';
                                break;
                            case 't':
                                c = '\t';
                                break;
                            case 'v':
                                c = '\v';
                                break;
                            default:
                                break;
                        }
                    }

                    builder.Append( c );
                }

                return builder.ToString();
            }

            return null;
        }
        
        public static string[] ToStringArray<T>( T[] @this ) where T : struct
        {
            return @this.Select( o => o.ToString() ).ToArray();
        }

        /// <summary>
        /// Finds the shortest prefix length, from 1 to one less than the longest string, at which
        /// truncating every distinct string keeps them all distinct; duplicates are removed first
        /// so they cannot block a result. ["apple", "apricot", "banana"] gives 3 (app, apr, ban),
        /// and null means no length below the maximum works.
        /// </summary>
        public static int? FindMinimalDistinctLength( this IEnumerable<string> @this )
        {
            // Buffering.
            var options = @this.Distinct().ToArray();
            // Maximums.
            var max = options.Max( o => o.Length );
            // Iteration.
            foreach ( var length in Enumerable.Range( 1, max - 1 ) )
                if ( options.Select( o => o.Substring( 0, Math.Min( length, o.Length ) ) ).Distinct().Count() ==
                     options.Length )
                    return length;

            return null;
        }
        
        /// <summary>
        /// In the formats {0} is the original text and {1} its copy number.
        /// </summary>
        public static string[] ToUniqueStrings( this string[] @this )
        {
            return @this.ToUniqueStrings( "Copy of {0}", "Copy ({1}) of {0}" );
        }

        /// <summary>
        /// Renames each repeated string by how many earlier copies it has: ["A", "A", "A", "B"]
        /// becomes ["A", "Copy of A", "Copy (2) of A", "B"]. Strings are compared ordinally and
        /// case-sensitively.
        /// </summary>
        public static string[] ToUniqueStrings( this string[] @this, string firstDuplicateFormat, string additionalDuplicateFormat )
        {
            // Renamed copies may collide with existing values, in which case another pass is made.
            var result = new string[@this.Length];
            var anyCopies = false;
            var again = false;
            if ( @this.Length > 0 )
            {
                result[ 0 ] = @this[ 0 ];

                if ( @this.Length > 1 )
                {
                    // lookup[i] belongs to element i + 1 and counts the equal elements before it,
                    // taken from the nearest earlier equal element j as that element's count plus
                    // one, with element 0 counting as 0.
                    var lookup = new int[@this.Length - 1];
                    for ( var i = 0; i < lookup.Length; ++i )
                        for ( var j = i; j >= 0; --j )
                            if ( @this[ i + 1 ] == @this[ j ] )
                            {
                                lookup[ i ] = j > 0 ? lookup[ j - 1 ] + 1 : 1;
                                break;
                            }


                    for ( var i = 1; i < result.Length; ++i )
                    {
                        switch ( lookup[ i - 1 ] )
                        {
                            case 0:
                                result[ i ] = @this[ i ];
                                break;
                            case 1:
                                result[ i ] = string.Format( firstDuplicateFormat, @this[ i ], 1 );
                                anyCopies = true;
                                break;
                            default:
                                result[ i ] = string.Format( additionalDuplicateFormat, @this[ i ], lookup[ i - 1 ] );
                                anyCopies = true;
                                break;
                        }

                        // Tell the next time it iterates
                        if ( anyCopies && !again )
                            for ( var j = 0; j < i; ++j )
                                if ( result[ j ] == result[ i ] )
                                {
                                    // A renamed value equal to an earlier result triggers the
                                    // extra pass: ["Copy of A", "A", "A"] first gives ["Copy of
                                    // A", "A", "Copy of A"], and the second pass turns the last
                                    // into "Copy of Copy of A".
                                    again = true;
                                    break;
                                }
                    }
                }
            }

            // The rerun works on the renamed results, so passes repeat until no collisions remain.
            if ( again )
                result = result.ToUniqueStrings( firstDuplicateFormat, additionalDuplicateFormat );

            return result;
        }

        public static TextAlternateText RemoveAlternateText( this string @this )
        {
            return new TextAlternateText
            {
                Text = @this.RemoveAlternateText( out var alternateText ),
                AlternateText = alternateText
            };
        }
        
        /// <summary>
        /// Splits off alternate text by the first rule that applies: a trailing " (...)", a
        /// trailing " [...]", or text after the first ':', '-' or ',' that contains "Tribute"
        /// ignoring case. "Song (Live)" gives "Song" and "Live"; "Band - A Tribute" gives "Band"
        /// and "A Tribute". Otherwise alternateText is null and the input comes back unchanged.
        /// </summary>
        public static string RemoveAlternateText( this string @this, out string alternateText )
        {
            var indexOf = @this.IndexOf( " (" );
            if ( indexOf > 0 && @this[ @this.Length - 1 ] == ')' )
            {
                // Uses the first " (" in the text, so "A (b) c (d)" gives text "A" and alternate
                // "b) c (d"; the length skips the two opening characters and the final ')'.
                alternateText = @this.Substring( indexOf + 2, @this.Length - indexOf - 3 );
                return @this.Substring( 0, indexOf );
            }

            indexOf = @this.IndexOf( " [" );
            if ( indexOf > 0 && @this[ @this.Length - 1 ] == ']' )
            {
                alternateText = @this.Substring( indexOf + 2, @this.Length - indexOf - 3 );
                return @this.Substring( 0, indexOf );
            }

            indexOf = @this.IndexOfAny( new[] { ':', '-', ',' } );
            if ( indexOf > 0 && @this.Substring( indexOf + 1 ).Contains( StringComparison.OrdinalIgnoreCase, "Tribute" ) )
            {
                alternateText = @this.Substring( indexOf + 1 ).TrimStart();
                return @this.Substring( 0, indexOf ).TrimEnd();
            }

            alternateText = null;
            return @this;
        }

        /// <summary>
        /// Formats a present value through IFormattable with the given format and provider, and
        /// returns nullString for null.
        /// </summary>
        public static string ToString<T>( this T? @this, string nullString, string format, IFormatProvider formatProvider ) where T : struct, IFormattable
        {
            return @this != null ? @this.Value.ToString( format, formatProvider ) : nullString;
        }

        public static string ToString<T>( this T? @this, string nullString, string format ) where T : struct, IFormattable
        {
            return @this.ToString( nullString, format, null );
        }

        public static string ToString( this bool @this, string trueString, string falseString )
        {
            return @this ? trueString : falseString;
        }

        /// <summary>
        /// A null bool returns maybeString, which defaults to null.
        /// </summary>
        public static string ToString( this bool? @this, string trueString, string falseString, string maybeString = null )
        {
            return @this != null ? @this.Value.ToString( trueString, falseString ) : maybeString;
        }

        /// <summary>
        /// Produces one escaped name=value pair per non-null value, joined by '&amp;': "tag" with
        /// "a b" and "c" gives "tag=a%20b&amp;tag=c"; an empty array gives an empty string and a
        /// null array null.
        /// </summary>
        public static string EscapeUriQueryOption( this string @this, params string[] values )
        {
            if ( values != null )
            {
                var encodedName  = Uri.EscapeDataString( @this );
                return string.Join( "&", values.Where( v => v != null ).Select( v => encodedName + '=' + Uri.EscapeDataString( v ) ) );
            }

            return null;
        }
        
        /// <summary>
        /// Prefixes each listed metacharacter with a backslash, so "a.b(c)" becomes "a\.b\(c\)";
        /// '#', '-' and whitespace pass through unchanged.
        /// </summary>
        public static string EscapeRegexPattern( this string @this )
        {
            return Regex.Replace( @this, @"(\\|\.|\$|\^|\{|\[|\(|\||\)|\]|\}|\*|\+|\?)", match => "\\" + match.Value, RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// The pattern always matches, possibly with empty text, so text that starts with a line
        /// break gives an empty string.
        /// </summary>
        public static string FirstLine( this string @this )
        {
            return Regex.Match( @this, @"^[^\r\n]*" )?.Value;
        }

        /// <summary>
        /// Collapses a run of identical consecutive lines into its first line, "a\na\nb" becoming
        /// "a\nb"; Multiline anchors ^ and $ at line boundaries.
        /// </summary>
        public static string RemoveDuplicatedLines( this string @this )
        {
            return Regex.Replace( @this, @"^(.*)(\r?\n\1)+$", match => match.Groups[ 1 ].Value,
                RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// A line holding only one non-space character repeated more than maxRepeat times, apart
        /// from surrounding spaces or tabs, is cut to maxRepeat copies: with the default 4,
        /// "==========" becomes "===="; lines of 4 or fewer are untouched.
        /// </summary>
        public static string ReduceRepeatedCharacterLines( this string @this, uint maxRepeat = 4u )
        {
            return Regex.Replace( @this, @"(?<=(?:^|\r?\n)[^\S\r\n]*)((\S)\2{" + ( maxRepeat - 1u ) + @"})\2+(?=[^\S\r\n]*(?:\r?\n|$))",
                match => match.Groups[ 1 ].Value, RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// [^\S\r\n] means whitespace other than CR or LF, so leading spaces and tabs go while
        /// lines are never merged.
        /// </summary>
        public static string RemoveWhiteSpaceLinePrefixes( this string @this )
        {
            return Regex.Replace( @this, @"^[^\S\r\n]+", match => "",
                RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// Two or more spaces or tabs between non-space characters become one space; line breaks,
        /// single tabs and whitespace at line ends are kept.
        /// </summary>
        public static string ReduceWhiteSpaceBetweenWords( this string @this )
        {
            return Regex.Replace( @this, @"(?<=\S)[^\S\r\n]{2,}(?=\S+)", match => " ",
                RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        public static string Indent( this string @this, int width )
        {
            return @this.Indent( new string( ' ', width ) );
        }

        /// <summary>
        /// Every line feed is followed by the indent and the text is prefixed with it, so "a\nb"
        /// with two spaces gives "  a\n  b"; a trailing line feed leaves a final line holding only
        /// the indent.
        /// </summary>
        public static string Indent( this string @this, string indent )
        {
            return @this.Replace( "\n", "\n" + indent ).Prepend( indent );
        }

        /// <summary>
        /// Same, but the first line gets initialIndent instead of indent.
        /// </summary>
        public static string Indent( this string @this, string initialIndent, string indent )
        {
            return @this.Replace( "\n", "\n" + indent ).Prepend( initialIndent );
        }

        /// <summary>
        /// Regex.Split with a capturing group returns each captured chunk of up to width
        /// characters, ending before whitespace or at the end, between empty strings that are
        /// filtered out; the chunks are trimmed and joined. "aaa bbb ccc" at width 7 gives "aaa
        /// bbb" and "ccc" on two lines.
        /// </summary>
        public static string Wrap( this string @this, int width = 72 )
        {
            return string.Join( Environment.NewLine,
                Regex.Split( @this, $@"(.{{1,{width}}})(?:\s|$)" ).Where( o => o.Length > 0 ).Select( o => o.Trim() ) );
        }

        /// <summary>
        /// Same chunking as Wrap, returned lazily as separate lines.
        /// </summary>
        public static IEnumerable<string> WrapLines( this string @this, int width = 72 )
        {
            return Regex.Split( @this, $@"(.{{1,{width}}})(?:\s|$)" ).Where( o => o.Length > 0 ).Select( o => o.Trim() );
        }

        /// <summary>
        /// Each tab becomes exactly one space, without tab-stop alignment.
        /// </summary>
        public static string ReplaceTabs( this string @this )
        {
            return @this.Replace( '\t', ' ' );
        }

        #region Concatenation

        /// <summary>
        /// The receiver is the separator: ", ".JoinNotEmpty("a", null, "", "b") gives "a, b".
        /// </summary>
        public static string JoinNotEmpty( this string @this, params string[] values )
        {
            return string.Join( @this, values.Where( o => !string.IsNullOrEmpty( o ) ) );
        }

        public static string JoinNotNull( this string @this, params string[] values )
        {
            return string.Join( @this, values.WhereNotNull() );
        }

        public static string JoinNotEmpty( this string @this, IEnumerable<string> values )
        {
            return string.Join( @this, values.Where( o => !string.IsNullOrEmpty( o ) ) );
        }

        public static string JoinNotNull( this string @this, IEnumerable<string> values )
        {
            return string.Join( @this, values.WhereNotNull() );
        }
        #endregion
        
        /// <summary>
        /// Escapes each word and joins them into one parenthesized alternation.
        /// </summary>
        private static string AnyWordsRegexPattern( IEnumerable<string> words )
        {
            return "(" + string.Join( "|", words.Select( o => EscapeRegexPattern( o ) ) ) + ")";
        }

        /// <summary>
        /// \b on both sides limits matches to whole words, and without IgnoreCase only the exact
        /// spelling given is uppercased.
        /// </summary>
        public static string ToUpperSpecificWords( this string @this, params string[] words )
        {
            return Regex.Replace( @this, @"\b" + AnyWordsRegexPattern( words ) + @"\b",
                o => o.Value.ToUpperInvariant(), RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// A backtick in the text switches the delimiter to a double backtick; Wrap(string) mirrors
        /// the delimiter, which leaves backticks unchanged, so "a`b" becomes "``a`b``".
        /// </summary>
        public static string ToMarkdownCodeSpan( this string @this )
        {
            return @this.Wrap( @this.Contains( '`' ) ? "``" : "`" );
        }

        /// <summary>
        /// Backslash-escapes markdown punctuation: "1. *x*" becomes "1\. \*x\*".
        /// </summary>
        public static string EscapeMarkdown( this string @this )
        {
            return Regex.Replace( @this, @"(\\|`|\*|_|\{|\}|\[|\]|\(|\)|#|\+|-|\.|\!)", o => "\\" + o.Value,
                RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        public static string EscapeLuceneTerm( this string @this, bool allowQuotes = false )
        {
            @this = @this.Replace('&', ' ');
            // Though phrase queries are allowed, they must match as a whole.
            allowQuotes = allowQuotes && @this.Count( o => o == '"' ) % 2 == 0;
            // Each special query character gets a backslash, so "a+b" becomes "a\+b". With
            // allowQuotes and an even number of double quotes the quotes stay as they are;
            // otherwise every double quote is escaped too.
            return Regex.Replace( @this, allowQuotes ? @"(\+|-|&|\||!|\(|\)|\{|\}|\[|\]|\^|~|\*|\?|:|\\|/)" : @"(\+|-|&|\||!|\(|\)|\{|\}|\[|\]|\^|""|~|\*|\?|:|\\|/)", o => "\\" + o.Value,
                RegexOptions.Compiled | RegexOptions.CultureInvariant );
        }

        /// <summary>
        /// Returns ' ' for an empty string, '#' when the first character is not a letter and
        /// otherwise that letter in invariant upper case: "42nd" gives '#', "zeta" gives 'Z'.
        /// </summary>
        public static char ToInitial( this string @this )
        {
            var character = @this.FirstOrDefault();
            if ( character == '\0' )
                return ' ';

            if ( !char.IsLetter( character ) )
                return '#';

            return char.ToUpperInvariant( character );
        }

        /// <summary>
        /// Inserts a space before each capital letter that follows a letter, walking backwards so
        /// insertions do not move characters still to be visited: "HelloWorldABC" becomes "Hello
        /// World A B C".
        /// </summary>
        public static string ToWords( this string @this )
        {
            var builder = new StringBuilder( @this );
            // By skipping [0] we don't need to do a bounds check in X as badly.
            for ( var i = builder.Length - 1; i > 0; i-- )
                if ( char.IsUpper( builder[ i ] ) && char.IsLetter( builder[ i - 1 ] ) )
                    builder.Insert( i, ' ' );

            return builder.ToString();
        }

        /// <summary>
        /// Replaces each word equal to a stop word, ignoring case, with its lowercase form;
        /// splitting is on single spaces only, so "The," with punctuation attached is left alone.
        /// </summary>
        public static string LowerNonCapitalizedWords( this string @this )
        {
            return string.Join( " ",
                @this.Split( ' ' ).Select( o => NonCapitalizedTitleWords().FirstOrDefault( oo => string.Equals( o, oo, StringComparison.OrdinalIgnoreCase ) ) ?? o ) );
        }

        /// <summary>
        /// UTF-8 bytes to Base64; FromBase64 reverses it and throws FormatException on text that is
        /// not valid Base64.
        /// </summary>
        public static string ToBase64( this string @this )
        {
            return Convert.ToBase64String( Encoding.UTF8.GetBytes( @this ) );
        }

        public static string FromBase64( this string @this )
        {
            return Encoding.UTF8.GetString( Convert.FromBase64String( @this ) );
        }

        /// <summary>
        /// Base64 of the first numBytesMD5 bytes of the 16-byte MD5 digest of the UTF-8 text, all
        /// of it when null; 6 bytes give 8 characters.
        /// </summary>
        public static string ToMD5Base64( this string @this, int? numBytesMD5 = null )
        {
            var hash = @this.ToMD5HashBytesFromUTF8();
            return Convert.ToBase64String( hash, 0, numBytesMD5 ?? hash.Length );
        }

        /// <summary>
        /// length counts digest bytes, and each byte becomes two hex characters.
        /// </summary>
        public static string ToMD5HashStringFromUTF8( this string @this, int? length = null )
        {
            return @this.ToMD5HashBytesFromUTF8().ToHexString( length );
        }

        /// <summary>
        /// Writes each of the first length bytes as two lowercase hex digits, high nibble first: {
        /// 0x0F, 0xA0 } gives "0fa0".
        /// </summary>
        public static string ToHexString( this byte[] bytes, int? length = null )
        {
            var chars = new char[( length ?? bytes.Length ) * 2];
            var index = 0;
            foreach ( var c in bytes.Take( length ?? bytes.Length ) )
            {
                chars[ index++ ] = "0123456789abcdef"[ c >> 4 ];
                chars[ index++ ] = "0123456789abcdef"[ c & 0xF ];
            }

            return new string( chars );
        }

        /// <summary>
        /// The 16-byte digest fills the Guid directly; the Guid byte constructor reads its first
        /// three fields in little-endian order, so the Guid's string form differs from the digest's
        /// hex string.
        /// </summary>
        public static Guid ToMD5HashGuidFromUTF8( this string @this )
        {
            return new Guid( @this.ToMD5HashBytesFromUTF8() );
        }

        /// <summary>
        /// The first four digest bytes read as an Int32 in the machine's byte order; ToMD5HashInt64
        /// reads the first eight the same way.
        /// </summary>
        public static int ToMD5HashInt32( this string @this )
        {
            return BitConverter.ToInt32( @this.ToMD5HashBytesFromUTF8() );
        }

        public static long ToMD5HashInt64( this string @this )
        {
            return BitConverter.ToInt64( @this.ToMD5HashBytesFromUTF8() );
        }

        // Least to most significant.
        public static IEnumerable<float> ToMD5HashFloat16( this string @this )
        {
            // Each two-byte group is read as a UInt16 and divided by 65536, so values lie in [0,
            // 1) and never reach 1.
            return @this.ToMD5HashBytesFromUTF8().Chunk( 2 ).Select( o => BitConverter.ToUInt16( o ) / 65536f );
        }

        public static IEnumerable<float> ToMD5HashFloat32( this string @this )
        {
            // A UInt32 over UInt32.MaxValue gives values in [0, 1]; float rounding can turn values
            // near the top into exactly 1.
            return @this.ToMD5HashBytesFromUTF8().Chunk( 4 ).Select( o => BitConverter.ToUInt32( o ) / (float) UInt32.MaxValue );
        }

        /// <summary>
        /// The first four digest bytes as a UInt32, scaled to [0, 1] by UInt32.MaxValue.
        /// </summary>
        public static double ToMD5HashDouble( this string @this )
        {
            var measure = BitConverter.ToUInt32( @this.ToMD5HashBytesFromUTF8(), 0 );
            return measure / ( double ) UInt32.MaxValue;
        }

        /// <summary>
        /// For each complete 16-byte group the two 8-byte halves are read as UInt64 values and
        /// XORed across groups; the two results divided by UInt64.MaxValue become the point's
        /// coordinates in [0, 1].
        /// </summary>
        public static Point<double> ToMD5HashPoint( this string @this )
        {
            var measure = @this.ToMD5HashBytesFromUTF8().Chunk( 16 ).Where( o => o.Count == 16 ).Select( o => Tuple.Create( BitConverter.ToUInt64( o.Array, o.Offset ), BitConverter.ToUInt64( o.Array, o.Offset + 8 ) ) ).
                Aggregate( ( a, b ) => Tuple.Create( a.Item1 ^ b.Item1, a.Item2 ^ b.Item2 ) );
            return Point.Create( ( measure.Item1 ) / ( double ) UInt64.MaxValue, ( measure.Item2 ) / ( double ) UInt64.MaxValue );
        }

        /// <summary>
        /// Complete four-byte groups are read at their offsets as UInt32 and scaled to [0, 1].
        /// </summary>
        public static IEnumerable<double> ToMD5HashValues32( this string @this )
        {
            return @this.ToMD5HashBytesFromUTF8().Chunk( 4 ).Where( o => o.Count == 4 ).
                Select( o => BitConverter.ToUInt32( o.Array, o.Offset ) / ( double ) UInt32.MaxValue );
        }

        /// <summary>
        /// Divides by UInt16.MaxValue, so unlike ToMD5HashFloat16 the values span [0, 1] inclusive;
        /// incomplete groups are skipped.
        /// </summary>
        public static IEnumerable<double> ToMD5HashValues16( this string @this )
        {
            return @this.ToMD5HashBytesFromUTF8().Chunk( 2 ).Where( o => o.Count == 2 ).
                Select( o => BitConverter.ToUInt16( o.Array, o.Offset ) / ( double ) UInt16.MaxValue );
        }

        /// <summary>
        /// One value per digest byte, each divided by 255.
        /// </summary>
        public static IEnumerable<double> ToMD5HashValues8( this string @this )
        {
            return @this.ToMD5HashBytesFromUTF8().Select( o => o / ( double ) byte.MaxValue );
        }

        /// <summary>
        /// The single MD5 instance behind every hash helper; ToMD5HashBytes only touches it inside
        /// WithLock, as an MD5 object is not meant for concurrent ComputeHash calls.
        /// </summary>
        private static Locked<MD5> MD5 { get; } = Locked.Create( System.Security.Cryptography.MD5.Create );

        /// <summary>
        /// Hashes the UTF-8 bytes, so equal text gives equal digests whatever the platform's
        /// default encoding.
        /// </summary>
        private static byte[] ToMD5HashBytesFromUTF8( this string @this )
        {
            return Encoding.UTF8.GetBytes( @this ).ToMD5HashBytes();
        }

        private static byte[] ToMD5HashBytes( this byte[] @this )
        {
            return MD5.WithLock( o => o.ComputeHash( @this ) );
        }

        private static string ToMD5HashString( this byte[] @this )
        {
            return @this.ToMD5HashBytes().ToHexString();
        }

        /// <summary>
        /// Hashes the eight bytes BitConverter gives for the number, which follow the machine's
        /// byte order.
        /// </summary>
        public static string ToMD5HashString( this long @this )
        {
            return BitConverter.GetBytes( @this ).ToMD5HashBytes().ToHexString();
        }

        /// <summary>
        /// Output is Base64 of a four-byte header holding the UTF-8 byte count, in BitConverter's
        /// machine order, followed by the gzip data; DecompressString reads this layout back.
        /// </summary>
        public static string CompressString( this string text )
        {
            var buffer = Encoding.UTF8.GetBytes( text );
            using ( var stream = new MemoryStream() )
            {
                // leaveOpen is true so disposing the GZipStream, which writes its final block,
                // leaves the MemoryStream open for reading.
                using ( var gZip = new GZipStream( stream, CompressionMode.Compress, true ) )
                    gZip.Write( buffer, 0, buffer.Length );

                // go back to the start because after leave the using clause 
                // the gZip closed so the steam has all the bytes 
                stream.Position = 0;

                var compressedData = new byte[stream.Length];
                stream.Read( compressedData, 0, compressedData.Length );

                // prefix the compressed data with the uncompressed length
                var gZipBuffer = new byte[compressedData.Length + 4];
                Buffer.BlockCopy( compressedData, 0, gZipBuffer, 4, compressedData.Length );
                Buffer.BlockCopy( BitConverter.GetBytes( buffer.Length ), 0, gZipBuffer, 0, 4 );
                return Convert.ToBase64String( gZipBuffer );
            }
        }

        /// <summary>
        /// Reverses CompressString: the header's length sizes the output buffer, the remaining
        /// bytes are decompressed into it, and the buffer is read as UTF-8.
        /// </summary>
        public static string DecompressString( this string compressedText )
        {
            var gZipBuffer = Convert.FromBase64String( compressedText );
            using ( var memoryStream = new MemoryStream() )
            {
                var dataLength = BitConverter.ToInt32( gZipBuffer, 0 );
                memoryStream.Write( gZipBuffer, 4, gZipBuffer.Length - 4 );

                var buffer = new byte[dataLength];

                // Writing left the position at the end, so it is reset before GZipStream reads.
                memoryStream.Position = 0;
                using ( var gZip = new GZipStream( memoryStream,
                    CompressionMode.Decompress ) )
                {
                    var offset = 0;
                    int read;
                    // Read can return fewer bytes than requested, so the loop keeps reading until
                    // the buffer is full or the stream returns 0.
                    while ( offset < buffer.Length &&
                            ( read = gZip.Read( buffer, offset, buffer.Length - offset ) ) > 0 )
                        offset += read;
                }

                return Encoding.UTF8.GetString( buffer );
            }
        }
    }
}
