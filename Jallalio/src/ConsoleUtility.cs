/*
 * Console colour helpers and colour-filled message output. The three ConsoleColor maps pair each
 * of the 16 named colours with its bright or dark twin, an opposing hue, or a readable text
 * colour, and pass any other value through. WriteConsoleMessage sets both colours, pads every line
 * to whole rows of ConsoleWidth and then resets the colours. Erase blanks characters that were
 * just written.
 */
using System;
using System.Linq;

namespace Jallalio
{
    public static class ConsoleUtility
    {
        /// <summary>
        /// Swaps each dark colour with its bright twin; Black pairs with Gray and DarkGray with
        /// White. Mapping twice gives back the input.
        /// </summary>
        public static ConsoleColor ToOpposite(this ConsoleColor @this) => @this switch
        {
            ConsoleColor.Black => ConsoleColor.Gray,
            ConsoleColor.DarkBlue => ConsoleColor.Blue,
            ConsoleColor.DarkGreen => ConsoleColor.Green,
            ConsoleColor.DarkCyan => ConsoleColor.Cyan,
            ConsoleColor.DarkRed => ConsoleColor.Red,
            ConsoleColor.DarkMagenta => ConsoleColor.Magenta,
            ConsoleColor.DarkYellow => ConsoleColor.Yellow,
            ConsoleColor.Gray => ConsoleColor.Black,
            ConsoleColor.DarkGray => ConsoleColor.White,
            ConsoleColor.Blue => ConsoleColor.DarkBlue,
            ConsoleColor.Green => ConsoleColor.DarkGreen,
            ConsoleColor.Cyan => ConsoleColor.DarkCyan,
            ConsoleColor.Red => ConsoleColor.DarkRed,
            ConsoleColor.Magenta => ConsoleColor.DarkMagenta,
            ConsoleColor.Yellow => ConsoleColor.DarkYellow,
            ConsoleColor.White => ConsoleColor.DarkGray,
            _ => @this,
        };

        /// <summary>
        /// Black swaps with White and Gray with DarkGray. Each hue goes to the opposing hue at the
        /// same brightness, such as Blue and Yellow, so this map also undoes itself.
        /// </summary>
        public static ConsoleColor ToComplementary(this ConsoleColor @this) => @this switch
        {
            ConsoleColor.Black => ConsoleColor.White,
            ConsoleColor.DarkBlue => ConsoleColor.DarkYellow,
            ConsoleColor.DarkGreen => ConsoleColor.DarkMagenta,
            ConsoleColor.DarkCyan => ConsoleColor.DarkRed,
            ConsoleColor.DarkRed => ConsoleColor.DarkCyan,
            ConsoleColor.DarkMagenta => ConsoleColor.DarkGreen,
            ConsoleColor.DarkYellow => ConsoleColor.DarkBlue,
            ConsoleColor.Gray => ConsoleColor.DarkGray,
            ConsoleColor.DarkGray => ConsoleColor.Gray,
            ConsoleColor.Blue => ConsoleColor.Yellow,
            ConsoleColor.Green => ConsoleColor.Magenta,
            ConsoleColor.Cyan => ConsoleColor.Red,
            ConsoleColor.Red => ConsoleColor.Cyan,
            ConsoleColor.Magenta => ConsoleColor.Green,
            ConsoleColor.Yellow => ConsoleColor.Blue,
            ConsoleColor.White => ConsoleColor.Black,
            _ => @this,
        };

        /// <summary>
        /// Gives White text on Black, DarkGray and the dark hues, and Black text on Gray, White and
        /// the bright hues.
        /// </summary>
        public static ConsoleColor ToTextForegroundColor(this ConsoleColor @this) => @this switch
        {
            ConsoleColor.Black => ConsoleColor.White,
            ConsoleColor.DarkBlue => ConsoleColor.White,
            ConsoleColor.DarkGreen => ConsoleColor.White,
            ConsoleColor.DarkCyan => ConsoleColor.White,
            ConsoleColor.DarkRed => ConsoleColor.White,
            ConsoleColor.DarkMagenta => ConsoleColor.White,
            ConsoleColor.DarkYellow => ConsoleColor.White,
            ConsoleColor.Gray => ConsoleColor.Black,
            ConsoleColor.DarkGray => ConsoleColor.White,
            ConsoleColor.Blue => ConsoleColor.Black,
            ConsoleColor.Green => ConsoleColor.Black,
            ConsoleColor.Cyan => ConsoleColor.Black,
            ConsoleColor.Red => ConsoleColor.Black,
            ConsoleColor.Magenta => ConsoleColor.Black,
            ConsoleColor.Yellow => ConsoleColor.Black,
            ConsoleColor.White => ConsoleColor.Black,
            _ => @this,
        };

        /// <summary>
        /// Keeps the current background and changes only the text colour.
        /// </summary>
        public static void WriteConsoleMessage(this ConsoleColor @this, string value) => WriteConsoleMessage(value, @this, Console.BackgroundColor);

        /// <summary>
        /// Never reports fewer than 72 columns, even when the buffer is narrower.
        /// </summary>
        public static int ConsoleWidth => Math.Max(Console.BufferWidth, 72);

        /// <summary>
        /// Lines are written without newlines. Padding each one with spaces to a multiple of the
        /// width both wraps it and fills whole rows with the background colour. A 100-character
        /// line at width 80 gets 60 spaces, and an empty line a whole row. TrimEnd also removes a
        /// '\r' left by the split.
        /// </summary>
        public static void WriteConsoleMessage(this string @this, ConsoleColor fg, ConsoleColor bg)
        {
            Console.BackgroundColor = bg;
            Console.ForegroundColor = fg;
            Console.WriteLine();
            var width = ConsoleWidth;
            foreach (var line in @this.Split('\n').Select(o => o.TrimEnd()))
            {
                Console.Write(line);
                var mod = line.Length % width;
                // A non-empty line whose length is an exact multiple of width already ends a full
                // row, so it gets no padding.
                if (mod > 0 || line.Length == 0)
                {
                    Console.Write(new string(' ', width - mod));
                }
            }
            // ResetColor restores the console's default colours, not the ones in place before this
            // call.
            Console.ResetColor();
        }

        /// <summary>
        /// Moves back count characters, overwrites them with spaces and moves back again, so the
        /// next write lands where the erased text began. This works only where the console moves
        /// the cursor back on '\b'.
        /// </summary>
        public static void Erase(int count)
        {
            var text = StringUtility.Repeat('\b', count);
            Console.Write(text);
            Console.Write(StringUtility.Repeat(' ', count));
            Console.Write(text);
        }
    }
}
