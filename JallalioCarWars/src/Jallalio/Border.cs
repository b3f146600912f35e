/*
 * Holds named sets of border drawing strings. A Border pairs one horizontal fill character with
 * four BorderLine rows: Top, Bottom, Middle and Line. Each BorderLine supplies a Left piece, a
 * Right piece, a Separator piece and a Collapsed piece. Every preset is a static readonly instance
 * built once through an object initializer over init-only properties, so its values cannot change
 * afterwards and every reader of a field gets the same shared object. Rows a preset leaves unset
 * fall back to BorderLine.Default, whose pieces are all empty strings.
 */
namespace Jallalio
{
    /// <summary>
    /// One row of border pieces. All four strings start as empty strings rather than null, so an
    /// instance built with only some pieces set still has a string in every slot.
    /// </summary>
    public class BorderLine
    {
        /// <summary>
        /// Shared all-empty row used as the fallback for every unset row of a Border. Its
        /// properties are init-only, so sharing one instance across borders cannot let one border
        /// alter another.
        /// </summary>
        public static readonly BorderLine Default = new BorderLine();

        public string Left { get; init; } = string.Empty;

        public string Right { get; init; } = string.Empty;

        /// <summary>
        /// In the box-style presets below this piece is wider than the edges, for example the five
        /// characters "─┐ ┌─" in the top row of Box.
        /// </summary>
        public string Separator { get; init; } = string.Empty;

        /// <summary>
        /// In Box this holds "─┬─", "─┴─", "─┼─" and " │ " for the top, bottom, middle and Line
        /// rows, so each row has a three-character piece here.
        /// </summary>
        public string Collapsed { get; init; } = string.Empty;
    }
    /// <summary>
    /// A complete border style: the fill character plus the four rows. Each row property points at
    /// the shared BorderLine.Default until an initializer replaces it.
    /// </summary>
    public class Border
    {
        /// <summary>
        /// Left at default(char), the null character '\0', in None, NoVertical, BoxNoVert and
        /// InnerLineNoVert. Clear, Minimal and InnerDivider use a space instead, so code reading
        /// this value meets two different blank cases.
        /// </summary>
        public char HorizontalChar { get; init; }

        public BorderLine Top { get; init; } = BorderLine.Default;

        public BorderLine Bottom { get; init; } = BorderLine.Default;

        public BorderLine Middle { get; init; } = BorderLine.Default;

        /// <summary>
        /// Unlike Top, Bottom and Middle, in the glyph presets this row holds vertical strokes such
        /// as "│ " and "║ " instead of corners or tees.
        /// </summary>
        public BorderLine Line { get; init; } = BorderLine.Default;

        /// <summary>
        /// Keeps every default: fill character '\0' and all four rows pointing at
        /// BorderLine.Default, so every piece is an empty string.
        /// </summary>
        public static readonly Border None = new Border();

        /// <summary>
        /// -
        /// </summary>
        public static readonly Border Basic = new Border
        {
            HorizontalChar = '-',
            Top = new BorderLine { Left = " -", Right = "- ", Separator = "-   -", Collapsed = "- -" },
            Bottom = new BorderLine { Left = " -", Right = "- ", Separator = "-   -", Collapsed = "- -" },
            Middle = new BorderLine { Left = " -", Right = "- ", Separator = "     ", Collapsed = "- -" },
            Line = new BorderLine { Left = "| ", Right = " |", Separator = " | | ", Collapsed = " | " },
        };

        /// <summary>
        /// | --- |
        /// </summary>
        public static readonly Border Markdownish = new Border
        {
            HorizontalChar = '-',
            Top = new BorderLine { Left = "| ", Right = " |", Separator = " | ", Collapsed = "---" },
            Bottom = new BorderLine { Left = "| ", Right = " |", Separator = " | ", Collapsed = "---" },
            Middle = new BorderLine { Left = "| ", Right = " |", Separator = " | ", Collapsed = "---" },
            Line = new BorderLine { Left = "| ", Right = " |", Separator = " | ", Collapsed = "   " }
        };

        /// <summary>
        /// Spaces in every slot, with Left and Right one character wide and Separator two. Every
        /// piece still has a width but contains only spaces.
        /// </summary>
        public static readonly Border Clear = new Border
        {
            HorizontalChar = ' ',
            Top = new BorderLine { Left = " ", Right = " ", Separator = "  ", Collapsed = " " },
            Bottom = new BorderLine { Left = " ", Right = " ", Separator = "  ", Collapsed = " " },
            Middle = new BorderLine { Left = " ", Right = " ", Separator = "  ", Collapsed = " " },
            Line = new BorderLine { Left = " ", Right = " ", Separator = "  ", Collapsed = " " },
        };

        /// <summary>
        /// Same as Clear except Left and Right are empty, so only Separator (two spaces) and
        /// Collapsed (one space) have any width.
        /// </summary>
        public static readonly Border Minimal = new Border
        {
            HorizontalChar = ' ',
            Top = new BorderLine { Left = "", Right = "", Separator = "  ", Collapsed = " " },
            Bottom = new BorderLine { Left = "", Right = "", Separator = "  ", Collapsed = " " },
            Middle = new BorderLine { Left = "", Right = "", Separator = "  ", Collapsed = " " },
            Line = new BorderLine { Left = "", Right = "", Separator = "  ", Collapsed = " " },
        };

        /// <summary>
        /// Same strings as Clear, but the fill character is '\0' rather than a space.
        /// </summary>
        public static readonly Border NoVertical = new Border
        {
            HorizontalChar = '\0',
            Top = new BorderLine { Left = " ", Right = " ", Separator = "  ", Collapsed = " " },
            Bottom = new BorderLine { Left = " ", Right = " ", Separator = "  ", Collapsed = " " },
            Middle = new BorderLine { Left = " ", Right = " ", Separator = "  ", Collapsed = " " },
            Line = new BorderLine { Left = " ", Right = " ", Separator = "  ", Collapsed = " " },
        };

        /// <summary>
        /// // //
        /// </summary>
        public static readonly Border Angle = new Border
        {
            HorizontalChar = '/',
            Top = new BorderLine { Left = "///", Right = "///", Separator = "/// ///", Collapsed = "///" },
            Bottom = new BorderLine { Left = "///", Right = "///", Separator = "/// ///", Collapsed = "///" },
            Middle = new BorderLine { Left = "///", Right = "///", Separator = " // // ", Collapsed = "///" },
            Line = new BorderLine { Left = "// ", Right = " //", Separator = " // // ", Collapsed = "///" },
        };

        /// <summary>
        /// Each slot has the same length in all four rows: Left and Right 2, Separator 5, Collapsed
        /// 3. Middle's Separator is blank, while Line keeps its asterisks.
        /// </summary>
        public static readonly Border Asterik = new Border
        {
            HorizontalChar = '*',
            Top = new BorderLine { Left = "**", Right = "**", Separator = "** **", Collapsed = "***" },
            Bottom = new BorderLine { Left = "**", Right = "**", Separator = "** **", Collapsed = "***" },
            Middle = new BorderLine { Left = "**", Right = "**", Separator = "     ", Collapsed = "***" },
            Line = new BorderLine { Left = "* ", Right = " *", Separator = " * * ", Collapsed = " * " },
        };

        /// <summary>
        /// ┌─┐
        /// </summary>
        public static readonly Border Box = new Border
        {
            HorizontalChar = '─',
            Top = new BorderLine { Left = "┌─", Right = "─┐", Separator = "─┐ ┌─", Collapsed = "─┬─" },
            Bottom = new BorderLine { Left = "└─", Right = "─┘", Separator = "─┘ └─", Collapsed = "─┴─" },
            Middle = new BorderLine { Left = "├─", Right = "─┤", Separator = "     ", Collapsed = "─┼─" },
            Line = new BorderLine { Left = "│ ", Right = " │", Separator = " │ │ ", Collapsed = " │ " },
        };

        /// <summary>
        /// Double-line counterpart of Box, using ═, ╔, ╦, ╬ and ║ in the positions where Box uses
        /// its single-line glyphs.
        /// </summary>
        public static readonly Border DoubleBox = new Border
        {
            HorizontalChar = '═',
            Top = new BorderLine { Left = "╔═", Right = "═╗", Separator = "═╗ ╔═", Collapsed = "═╦═" },
            Bottom = new BorderLine { Left = "╚═", Right = "═╝", Separator = "═╝ ╚═", Collapsed = "═╩═" },
            Middle = new BorderLine { Left = "╠═", Right = "═╣", Separator = "    ", Collapsed = "═╬═" },
            Line = new BorderLine { Left = "║ ", Right = " ║", Separator = " ║ ║ ", Collapsed = " ║ " },
        };
        /// <summary>
        /// Unlike Box, Collapsed is a plain run of ─ in the Top, Bottom and Middle rows and three
        /// spaces in the Line row. The Line row's Separator is all spaces, so that row carries
        /// vertical strokes only in Left and Right.
        /// </summary>
        public static readonly Border LineBox = new Border
                {
                    HorizontalChar = '─',
                    Top = new BorderLine { Left = "┌─", Right = "─┐", Separator = "─┐ ┌─", Collapsed = "───" },
                    Bottom = new BorderLine { Left = "└─", Right = "─┘", Separator = "─┘ └─", Collapsed = "───" },
                    Middle = new BorderLine { Left = "├─", Right = "─┤", Separator = " ─ ─ ", Collapsed = "───" },
                    Line = new BorderLine { Left = "│ ", Right = " │", Separator = "     ", Collapsed = "   " },
                };

        /// <summary>
        /// Holds the same strings as LineBox, but as a separate instance, so editing one preset
        /// leaves the other unchanged.
        /// </summary>
        public static readonly Border MinimalLineBox = new Border
        {
            HorizontalChar = '─',
            Top = new BorderLine { Left = "┌─", Right = "─┐", Separator = "─┐ ┌─", Collapsed = "───" },
            Bottom = new BorderLine { Left = "└─", Right = "─┘", Separator = "─┘ └─", Collapsed = "───" },
            Middle = new BorderLine { Left = "├─", Right = "─┤", Separator = " ─ ─ ", Collapsed = "───" },
            Line = new BorderLine { Left = "│ ", Right = " │", Separator = "     ", Collapsed = "   " },
        };

        /// <summary>
        /// Box's row strings with the fill character set to '\0' instead of ─.
        /// </summary>
        public static readonly Border BoxNoVert = new Border
        {
            HorizontalChar = '\0',
            Top = new BorderLine { Left = "┌─", Right = "─┐", Separator = "─┐ ┌─", Collapsed = "─┬─" },
            Bottom = new BorderLine { Left = "└─", Right = "─┘", Separator = "─┘ └─", Collapsed = "─┴─" },
            Middle = new BorderLine { Left = "├─", Right = "─┤", Separator = "     ", Collapsed = "─┼─" },
            Line = new BorderLine { Left = "│ ", Right = " │", Separator = " │ │ ", Collapsed = " │ " },
        };

        /// <summary>
        /// Edges are single spaces and Collapsed is " │ " in every row, so vertical strokes appear
        /// only in Collapsed and in the Line row's Separator. The fill character is '\0'.
        /// </summary>
        public static readonly Border InnerLineNoVert = new Border
        {
            HorizontalChar = '\0',
            Top = new BorderLine { Left = " ", Right = " ", Separator = "   ", Collapsed = " │ " },
            Bottom = new BorderLine { Left = " ", Right = " ", Separator = "   ", Collapsed = " │ " },
            Middle = new BorderLine { Left = " ", Right = " ", Separator = "     ", Collapsed = " │ " },
            Line = new BorderLine { Left = " ", Right = " ", Separator = " │ │ ", Collapsed = " │ " },
        };

        /// <summary>
        /// Like InnerLineNoVert, but with an ASCII '|' in Collapsed, a space as fill character, and
        /// a blank Separator in the Line row.
        /// </summary>
        public static readonly Border InnerDivider = new Border
        {
            HorizontalChar = ' ',
            Top = new BorderLine { Left = " ", Right = " ", Separator = "   ", Collapsed = " | " },
            Bottom = new BorderLine { Left = " ", Right = " ", Separator = "   ", Collapsed = " | " },
            Middle = new BorderLine { Left = " ", Right = " ", Separator = "     ", Collapsed = " | " },
            Line = new BorderLine { Left = " ", Right = " ", Separator = "     ", Collapsed = " | " },
        };

        /// <summary>
        /// Single-character variant of Box: edges and Collapsed are one glyph with no padding, and
        /// Separator is two characters in every row.
        /// </summary>
        public static readonly Border MinimalBox = new Border
        {
            HorizontalChar = '─',
            Top = new BorderLine { Left = "┌", Right = "┐", Separator = "┐┌", Collapsed = "┬" },
            Bottom = new BorderLine { Left = "└", Right = "┘", Separator = "┘└", Collapsed = "┴" },
            Middle = new BorderLine { Left = "├", Right = "┤", Separator = "  ", Collapsed = "┼" },
            Line = new BorderLine { Left = "│", Right = "│", Separator = "││", Collapsed = "│" },
        };

        /// <summary>
        /// Double-line counterpart of MinimalBox, with the same piece lengths in every slot.
        /// </summary>
        public static readonly Border MinimalDoubleBox = new Border
        {
            HorizontalChar = '═',
            Top = new BorderLine { Left = "╔", Right = "╗", Separator = "╗╔", Collapsed = "╦" },
            Bottom = new BorderLine { Left = "╚", Right = "╝", Separator = "╝╚", Collapsed = "╩" },
            Middle = new BorderLine { Left = "╠", Right = "╣", Separator = "  ", Collapsed = "╬" },
            Line = new BorderLine { Left = "║", Right = "║", Separator = "║║", Collapsed = "║" },
        };

        /// <summary>
        /// Like MinimalBox but with rounded corners (╭ ╮ ╰ ╯) and a three-character Separator in
        /// every row.
        /// </summary>
        public static readonly Border MinimalCurvedBox = new Border
        {
            HorizontalChar = '─',
            Top = new BorderLine { Left = "╭", Right = "╮", Separator = "╮ ╭", Collapsed = "┬" },
            Bottom = new BorderLine { Left = "╰", Right = "╯", Separator = "╯ ╰", Collapsed = "┴" },
            Middle = new BorderLine { Left = "├", Right = "┤", Separator = "   ", Collapsed = "┼" },
            Line = new BorderLine { Left = "│", Right = "│", Separator = "│ │", Collapsed = "│" },
        };

        /// <summary>
        /// MinimalCurvedBox with dashed strokes: ╌ as fill and ╎ in the Line row, with corner and
        /// tee glyphs unchanged.
        /// </summary>
        public static readonly Border MinimalCurvedDash = new Border
        {
            HorizontalChar = '╌',
            Top = new BorderLine { Left = "╭", Right = "╮", Separator = "╮ ╭", Collapsed = "┬" },
            Bottom = new BorderLine { Left = "╰", Right = "╯", Separator = "╯ ╰", Collapsed = "┴" },
            Middle = new BorderLine { Left = "├", Right = "┤", Separator = "   ", Collapsed = "┼" },
            Line = new BorderLine { Left = "╎", Right = "╎", Separator = "╎ ╎", Collapsed = "╎" },
        };

        /// <summary>
        /// MinimalBox's corners and tees with ╌ as fill and ╎ in the Line row.
        /// </summary>
        public static readonly Border MinimalDashBox = new Border
        {
            HorizontalChar = '╌',
            Top = new BorderLine { Left = "┌", Right = "┐", Separator = "┐┌", Collapsed = "┬" },
            Bottom = new BorderLine { Left = "└", Right = "┘", Separator = "┘└", Collapsed = "┴" },
            Middle = new BorderLine { Left = "├", Right = "┤", Separator = "   ", Collapsed = "┼" },
            Line = new BorderLine { Left = "╎", Right = "╎", Separator = "╎╎", Collapsed = "╎" },
        };

        /// <summary>
        /// Box with rounded corners. Every other piece, including the fill character and the slot
        /// lengths, matches Box.
        /// </summary>
        public static readonly Border CurvedBox = new Border
        {
            HorizontalChar = '─',
            Top = new BorderLine { Left = "╭─", Right = "─╮", Separator = "─╮ ╭─", Collapsed = "─┬─" },
            Bottom = new BorderLine { Left = "╰─", Right = "─╯", Separator = "─╯ ╰─", Collapsed = "─┴─" },
            Middle = new BorderLine { Left = "├─", Right = "─┤", Separator = "     ", Collapsed = "─┼─" },
            Line = new BorderLine { Left = "│ ", Right = " │", Separator = " │ │ ", Collapsed = " │ " },
        };
    }
}
