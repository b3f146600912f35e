/*
 * Extension helpers: keyed maps, wildcard matching, weighted random picks, number wording and
 * parity, batching, box-drawn text tables and a parallel work queue. Wildcard text becomes a
 * predicate through AsWildcardMatch, whose regex comes from FromWildcardToRegexPattern, and
 * ToWildcardMatchResult applies those predicates across a set of items. Tables flow from the
 * ToTable and ToRow shapes into ToCellLines, which the cell and border wrappers call and then join
 * with newlines. Pad supplies the per-cell alignment function that ToCellLines uses.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Jallalio
{
    public static class Utility
    {
        public static IReadOnlyDictionary<string, T> CreateMap<T>(params T[] values) => CreateMap(o => $"{o}", values);

        /// <summary>
        /// Each key is the selector's output. The ConcurrentDictionary constructor throws
        /// ArgumentException when two values share a key, so the selector-free overload needs
        /// values with distinct string forms.
        /// </summary>
        public static IReadOnlyDictionary<string, T> CreateMap<T>(this Func<T, string> key, params T[] values) => values.Select(o => KeyValuePair.Create(key(o), o)).X(o => new ConcurrentDictionary<string, T>(o));

        /// <summary>
        /// A pattern holding '*' or '?' becomes an anchored case-insensitive regex; any other
        /// pattern is compared whole, ignoring case.
        /// </summary>
        public static Predicate<string> AsWildcardMatch(this string @this) => @this.ContainsAny('*', '?') ? new Regex(@this.FromWildcardToRegexPattern(), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase).X(o => new Predicate<string>(oo => o.IsMatch(oo))) : new Predicate<string>(o => string.Equals(o, @this, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Escapes regex metacharacters other than '*' and '?', turns '*' into ".*" and '?' into
        /// ".", and anchors both ends, so the whole input must match: ab*.c becomes ^ab.*\.c$.
        /// </summary>
        private static string FromWildcardToRegexPattern(this string @this)
        {
            // This sets only the builder's starting capacity, which grows if more escapes are
            // needed.
            var extraSpaceForEscapes = 8;
            var sb = new System.Text.StringBuilder(@this.Length + extraSpaceForEscapes);

            sb.Append('^');

            for (int i = 0; i < @this.Length; i++)
            {
                var c = @this[i];

                switch (c)
                {
                case '*':
                    sb.Append(".*");
                    break;

                case '?':
                    sb.Append(".");
                    break;

                case '[':
                case ']':
                case '^':
                case '$':
                case '.':
                case '{':
                case '}':
                case '(':
                case ')':
                case '|':
                case '+':
                case '\\':
                    sb.Append('\\');
                    sb.Append(c);
                    break;

                default:
                    sb.Append(c);
                    break;
                }
            }

            sb.Append('$');

            return sb.ToString();
        }

        /// <summary>
        /// ToLookup groups repeated wildcards under one key, so each appears once per item. An
        /// item's array holds wildcardToValue of every wildcard whose predicate matches the item's
        /// string. Null items and items with no match are left out. A null from prematchWildcard
        /// falls back to AsWildcardMatch, and ToDictionary throws if the source repeats an item.
        /// </summary>
        public static IReadOnlyDictionary<TKey, TValue[]> ToWildcardMatchResult<TKey, TValue>(this IEnumerable<TKey> source, Func<TKey, string> sourceToString, IEnumerable<string> wildcards, Func<string, Predicate<string>?> prematchWildcard, Func<string, TValue> wildcardToValue)
        {
            var tests = wildcards.ToLookup(o => o, o => prematchWildcard(o) ?? o.AsWildcardMatch());

            return source
                .Where(o => o is { })
                .Select(o => new { key = o, values = tests.Where(oo => oo.Any(ooo => ooo(sourceToString(o)))).Select(oo => wildcardToValue(oo.Key)).ToArray() })
                .Where(o => o.values.Any())
                .ToDictionary(o => o.key, o => o.values);
        }

        /// <summary>
        /// Items become dictionary keys, so duplicate items throw. With no selector each weight is
        /// 1 and the total is the count. The roll lies in [0, total), and items are walked heaviest
        /// first until the running sum passes it: with weights a 3 and b 1 and a roll of 3.5, a
        /// reaches only 3, so b at 4 is returned. An empty source returns default.
        /// </summary>
        public static T RandomElementByWeight<T>(this IEnumerable<T> @this, Func<T?, float>? weightSelector = null)
        {
            var weights = @this.ToDictionary(o => o, o => weightSelector?.Invoke(o) ?? 1F);
            var weight = weightSelector is { } ? weights.Values.Sum() : @this.Count();
            var roll = Static<Random>.Do(o => o.NextSingle()) * weight;
            var cumulative = 0F;

            foreach (var o in @this.Select(o => new { item = o, weight = weights[o] }).OrderByDescending(o => o.weight))
            {
                cumulative = cumulative + o.weight;

                if (roll < cumulative)
                {
                    return o.item;
                }
            }

            return default;
        }

        /// <summary>
        /// Adds the remainder, so odd values move one step away from zero: 5 gives 6 and -5 gives
        /// -6. Even values are unchanged.
        /// </summary>
        public static int ToEven(this int @this) => @this + @this % 2;

        /// <summary>
        /// Non-negative even values rise by one and negative even values fall by one: 4 gives 5 and
        /// -4 gives -5. Odd values are unchanged.
        /// </summary>
        public static int ToOdd(this int @this) => @this + (@this + 1) % 2;

        /// <summary>
        /// The ordinal: 1st, 2nd, 3rd, 4th, 11th, 12th, 13th, 21st.
        /// </summary>
        public static string ToPlaceString(this int @this) => $"{@this}{(Math.Abs(@this) % 100 is 11 or 12 or 13 || Math.Abs(@this) % 10 is 0 or > 3 ? "th" : StringUtility.NumericalPlaceSuffix().ElementAt(Math.Abs(@this) % 10 - 1))}";

        public static IEnumerable<int> OffsetPattern(this int @this, int count)
        {
            var skew = Static<Random>.Do(o => o.Next(@this));

            foreach (var o in Enumerable.Range(0, count))
            {
                var skewed = o + skew;

                // With @this 8, skew 0 and o 0: (0 + 7/4) % 8 = 1, raised to 2. With o 1: (1 + 1)
                // % 8 = 2, mirrored to 5, already odd. Rounding up to @this itself wraps to 0.
                yield return (o % 2 == 0 ? (skewed + (@this - 1) / 4).X(oo => oo % @this).ToEven() % @this : ((skewed + (@this - 1) / 4).X(oo => oo % @this).X(oo => @this - 1 - oo).ToOdd() % @this));
            }
        }

        /// <summary>
        /// Cuts the sequence into arrays of nColumns and pads the last short one with empty: five
        /// items in 3 columns give [a, b, c] and [d, e, empty]. An empty source yields nothing.
        /// </summary>
        public static IEnumerable<T[]> FilledBatch<T>(this IEnumerable<T> @this, int nColumns, T empty)
        {
            var list = new List<T>(nColumns);

            foreach (var o in @this)
            {
                list.Add(o);

                if (list.Count == nColumns)
                {
                    yield return list.ToArray();

                    list = new List<T>();
                }
            }

            if (list.Count > 0)
            {
                list.AddRange(Enumerable.Repeat(empty, nColumns - list.Count));

                yield return list.ToArray();
            }
        }

        /// <summary>
        /// Center padding is delegated to StringUtility.Pad, and an alignment outside the three
        /// cases throws ArgumentOutOfRangeException.
        /// </summary>
        private static Func<string, int, string> Pad(ContentAlign align) => align switch { ContentAlign.Left => ((string s, int i) => s.PadRight(i)), ContentAlign.Center => ((string s, int i) => StringUtility.Pad(s, i)), ContentAlign.Right => ((string s, int i) => s.PadLeft(i)), _ => throw new ArgumentOutOfRangeException(nameof(align)), };

        public static string[][] ToTable(this string @this) => new string[][] { new[] { @this } };

        public static string[] ToRow(this string @this) => new[] { @this };

        public static string[][] ToTable(this IEnumerable<IEnumerable<string>> @this) => @this.Select(o => o.ToArray()).ToArray();

        public static string[][] ToTable(this IEnumerable<string> @this) => new string[][] { @this.ToArray() };

        /// <summary>
        /// Every wrapped line is right-padded to contentWidth before the lines become one
        /// uncollapsed cell, so all content lines share one width.
        /// </summary>
        public static string WrapLinesInCell(this string @this, int contentWidth, Border? border) => @this
            .WrapLines(contentWidth)
            .Select(o => o.PadRight(contentWidth))
            .Join()
            .ToTable()
            .ToCellLines(collapsed: false, border)
            .Join();

        public static string WrapBorder(this string @this, Border border, ContentAlign align = ContentAlign.Left, string? label = default) => @this.ToTable().ToCellLines(collapsed: false, border, align, cellLabel: label).Join();

        /// <summary>
        /// The strings become the columns of a single row, collapsed and centered by default, with
        /// no border unless one is given.
        /// </summary>
        public static string ToSingleCellRow(this IEnumerable<string> @this, Border? border = null, bool collapsed = true, ContentAlign align = ContentAlign.Center) => @this
            .Where(o => o is not null)
            .Select(o => o ?? "")
            .ToTable()
            .ToCellLines(collapsed, border ?? Border.None, align)
            .Join();

        public static string Join(this IEnumerable<string> @this) => string.Join(Environment.NewLine, @this);

        public static string Join(params string[] lines) => lines.AsEnumerable().Join();

        public static string Join(this IEnumerable<string> @this, string delimiter) => string.Join(delimiter, @this);

        private static readonly string[] NumberWords = ["zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen"];

        private static readonly string[] TensWords = ["", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety"];

        /// <summary>
        /// Ordered largest first, so ToText's First picks the biggest scale not above the number:
        /// 1005 becomes "one thousand five".
        /// </summary>
        private static readonly (int Size, string Name)[] ScaleWords = [(1_000_000_000, "billion"), (1_000_000, "million"), (1_000, "thousand"), (100, "hundred")];

        /// <summary>
        /// The number in English words, e.g. 142 is "one hundred forty-two".
        /// </summary>
        public static string ToText(this int @this) =>
            @this < 0 ? "minus " + (-@this).ToText()
            : @this < 20 ? NumberWords[@this]
            : @this < 100 ? TensWords[@this / 10] + (@this % 10 == 0 ? "" : "-" + NumberWords[@this % 10])
            : ScaleWords.First(o => @this >= o.Size).X(o => (@this / o.Size).ToText() + " " + o.Name + (@this % o.Size == 0 ? "" : " " + (@this % o.Size).ToText()));

        public static IEnumerable<string> ToCellLines(this string[][] table, bool collapsed = false, string? cellLabel = null) => ToCellLines(table, collapsed, Border.Box, ContentAlign.Left, cellLabel);

        /// <summary>
        /// Unlike the ToCellLines overload without a border parameter, which always draws
        /// Border.Box, a null border here draws none.
        /// </summary>
        public static string ToCell(this string[][] table, bool collapsed = false, Border? border = null, ContentAlign alignment = ContentAlign.Left, string? cellLabel = null) => string.Join(Environment.NewLine, table.ToCellLines(collapsed, border ?? Border.None, alignment, cellLabel));

        /// <summary>
        /// The column count is the shortest row's length, so extra cells in longer rows are
        /// dropped. Each column is as wide as its longest line, and each row is as tall as its
        /// tallest cell. A row holding "ab" and a two-line cell c/d gives widths 2 and 1 and a
        /// height of 2; the shorter "ab" cell gets a blank second line.
        /// </summary>
        public static IEnumerable<string> ToCellLines(this string[][] table, bool collapsed, Border? border, ContentAlign align = ContentAlign.Left, string? cellLabel = null)
        {
            var border_ = border ?? Border.None;
            var pad = Pad(align);
            var paddingChar = border_.HorizontalChar;
            var borderTopLeft = border_.Top.Left;
            var borderTopRight = border_.Top.Right;
            var borderTopSeparator = collapsed ? border_.Top.Collapsed : border_.Top.Separator;
            var borderBottomLeft = border_.Bottom.Left;
            var borderBottomRight = border_.Bottom.Right;
            var borderBottomSeparator = collapsed ? border_.Bottom.Collapsed : border_.Bottom.Separator;
            var borderMiddleLeft = border_.Middle.Left;
            var borderMiddleRight = border_.Middle.Right;
            // Left unset when not collapsed, since the middle line is only built for collapsed
            // tables.
            var borderMiddleSeparator = collapsed ? border_.Middle.Collapsed : default;
            var lineBorderLeft = border_.Line.Left;
            var lineBorderRight = border_.Line.Right;
            var lineBorderSeparator = collapsed ? border_.Line.Collapsed : border_.Line.Separator;

            // Line endings are normalized before splitting on Environment.NewLine, and a null cell
            // becomes an empty line array.
            var cells = table.Select(o => o.Select(oo => oo?.ReplaceLineEndings().X(ooo => ooo.Split(Environment.NewLine)) ?? Array.Empty<string>()).ToArray()).ToArray();

            // An empty table yields no lines, not even borders.
            if (!cells.Any())
            {
                yield break;
            }

            var nRows = cells.Length;
            var nColumns = cells.Min(o => o.Length);
            var maxColumnWidths = Enumerable.Range(0, nColumns).Select(c => Enumerable.Range(0, nRows).Max(r => cells[r][c] is { } and var l ? l.DefaultIfEmpty().Max(line => line?.Length ?? 0) : 0)).ToArray();
            var maxRowHeights = Enumerable.Range(0, nRows).Select(r => Enumerable.Range(0, nColumns).Select(c => cells[r][c].Length).DefaultIfEmpty().Max()).ToArray();
            var cellLabelOffset = 0;
            var cellLabelBottom = "";

            // Colons place the label. ":x:" puts x on the bottom edge only, while ":x" and "x:"
            // put x on the top edge and pass offsets 1 and -1 to Pad. A label with no colons uses
            // offset 0.
            if (cellLabel?.StartsWith(':') ?? false)
            {
                if (cellLabel?.EndsWith(':') ?? false)
                {
                    cellLabelBottom = cellLabel.SubstringAfter(':').SubstringBefore(':');
                    cellLabel = "";
                }
                else
                {
                    cellLabel = cellLabel.SubstringAfter(':');
                    cellLabelOffset = 1;
                }
            }
            else if (cellLabel?.EndsWith(':') ?? false)
            {
                cellLabel = cellLabel.SubstringBefore(':');
                cellLabelOffset = -1;
            }

            // Every column gets the same label text, padded to that column's width with the
            // border's horizontal character.
            var cellTopLabels = Enumerable.Range(0, nColumns).Select(c => (cellLabel ?? string.Empty).Pad(maxColumnWidths[c], cellLabelOffset, paddingChar));
            var cellBottomLabels = Enumerable.Range(0, nColumns).Select(c => (cellLabelBottom ?? string.Empty).Pad(maxColumnWidths[c], cellLabelOffset, paddingChar));
            var cellLineTop = $"{borderTopLeft}{string.Join(borderTopSeparator, cellTopLabels)}{borderTopRight}";
            var cellLineBottom = $"{borderBottomLeft}{string.Join(borderBottomSeparator, cellBottomLabels)}{borderBottomRight}";
            // Used only between the rows of a collapsed table with more than one row.
            var cellLineMiddle = (collapsed && nRows > 1) ? $"{borderMiddleLeft}{string.Join(borderMiddleSeparator, Enumerable.Range(0, nColumns).Select(c => new string(paddingChar, maxColumnWidths[c])))}{borderMiddleRight}" : string.Empty;

            // A '\0' horizontal character means no edge lines are drawn; only content lines are
            // emitted.
            if (paddingChar is not '\0')
            {
                if (collapsed && nRows > 0)
                {
                    yield return cellLineTop;
                }
            }

            // Uncollapsed tables give each row its own top and bottom edge. Collapsed tables share
            // one top line, a middle line between rows and one bottom line.
            foreach (var r in Enumerable.Range(0, nRows))
            {
                if (paddingChar is not '\0')
                {
                    if (!collapsed)
                    {
                        yield return cellLineTop;
                    }
                    else if (r > 0)
                    {
                        yield return cellLineMiddle;
                    }
                }

                // Emits as many lines as the row's height, padding a cell's missing lines as empty
                // text to the column width.
                foreach (var h in Enumerable.Range(0, maxRowHeights[r]))
                {
                    yield return $"{lineBorderLeft}{string.Join(lineBorderSeparator, Enumerable.Range(0, nColumns).Select(c => pad(cells[r]?[c]?.ElementAtOrDefault(h) ?? "", maxColumnWidths[c])))}{lineBorderRight}";
                }

                if (paddingChar is not default(char) && !collapsed)
                {
                    yield return cellLineBottom;
                }
            }

            if (paddingChar is not default(char))
            {
                if (collapsed && nRows > 0)
                {
                    yield return cellLineBottom;
                }
            }
        }

        /// <summary>
        /// Copies the items into a shared queue that taskCount workers drain one item at a time, so
        /// each item is handled once, and blocks until every worker ends. Failures surface from
        /// Task.WaitAll as an AggregateException; a taskCount of 0 processes nothing.
        /// </summary>
        public static void RunParallel<T>(this IEnumerable<T> @this, int taskCount, Func<T, Task> action)
        {
            var queue = new ConcurrentQueue<T>(@this);

            Task
                .WaitAll(Enumerable.Range(0, taskCount)
                .Select(taskIndex => Task.Run(async () =>
                {
                    while (queue.TryDequeue(out var item))
                    {
                        await action(item);
                        // Yields between items, so a worker whose action completed synchronously
                        // still lets other work run.
                        await Task.Yield();
                    }
                }))
                .ToArray());
        }
    }
}
