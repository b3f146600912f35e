/*
 * Holds the app's fixed display text: logos, title art, acknowledgements, legal notices, credits
 * and the title screen. Constants stay fixed, but each computed property rebuilds its string on
 * every access. They do this by joining arrays of lines and framing the result with WrapBorder,
 * WrapLinesInCell or ToCell. Pieces are reused inside others: AsciiCardSim is framed in both
 * AsciiArt and TitleDisplay, and EULA opens Legal. TitleDisplay also reads UserAgent and
 * RedactedUtility at access time, so its output can differ between builds.
 */
using System;
using System.Linq;

namespace Jallalio.CarWars
{
    public static class License
    {
        /// <summary>
        /// Every row is 21 characters wide, with trailing spaces kept as padding, so the logo stays
        /// rectangular when Logo boxes it. The last row has no "\n", so there is no trailing empty
        /// line.
        /// </summary>
        public const string JallalioLogoLarge =
            "XxXxXxXxXxXxXxXxXxXxX\n" +
            "xXxXxXxXxXxXxXxXxXxXx\n" +
            "XxX                  \n" +
            "xXx  TTTT  TTTT  @@@@\n" +
            "XxX  TTTT  TTTT  @@@@\n" +
            "xXx                  \n" +
            "XxX  TTTT  XxXxXxXxXx\n" +
            "xXx  TTTT  xXxXxXxXxX\n" +
            "XxX        XxXxXxXxXx\n" +
            "xXx  TTTT  xXxXxXxXxX\n" +
            "XxX  TTTT  XxXxXxXxXx";
        /// <summary>
        /// Smaller logo in the same style; every row is 14 characters wide and the last row has no
        /// trailing newline.
        /// </summary>
        public const string JallalioLogo =
            "XxXxXxXxXxXxXx\n" +
            "Xx            \n" +
            "Xx TTT TTT @@@\n" +
            "xX            \n" +
            "Xx TTT XxXxXxX\n" +
            "Xx     xXxXxXx\n" +
            "xX TTT XxXxXxX";

        /// <summary>
        /// Backslashes are escaped as "\\" and print as one character each. Unlike the logos, the
        /// last row ends with "\n".
        /// </summary>
        public const string AsciiTitle =
            "  ________   ___    _      _____   ___  ____\n" +
            " / ___/ _ | / _ \\  | | /| / / _ | / _ \\/ __/\n" +
            "/ /__/ __ |/ , _/  | |/ |/ / __ |/ , _/\\ \\  \n" +
            "\\___/_/ |_/_/|_|   |__/|__/_/ |_/_/|_/___/  \n";

        /// <summary>
        /// Every row is exactly 25 characters so the card prints as a solid rectangle. The
        /// AsciiTitle strokes are split across rows and surrounded by filler letters. A row of a
        /// different length would make the card ragged.
        /// </summary>
        public static string AsciiCard =>
            Utility.Join(
"hEBigGesTgUnSTheRiGHTofwa",
"GoestOthebiGGEstGUnsthERI",
"BiGGEStGuNSTHeRiGhtofwaYG",
"AYgOEStoTHEbIgGeSTguNstHe",
"GgesTGunstHerIGHtOFWAYgOE",
"FwayG ________   ___ UNst",
"eStG / ___/ _ | / _ \\ eSt",
"Tof / /__/ __ |/ , _/ GUN",
"tgU \\___/_/ |_/_/|_| stOT",
" _      _____   ___  ____",
"| | /| / / _ | / _ \\/ __/",
"| |/ |/ / __ |/ , _/\\ \\  ",
"|__/|__/_/ |_/_/|_/___/ I",
"                       gG",
"tHEriGHtoFwaygOeStOthEbiG",
"NStHErIgHtOFWayGoEStOtHEb",
"erightoFWAygoestoTHEbigge",
"GUnsTHErIgHtOFWaygOeStoTh",
"IghTOfWAYgOeStOTHeBIgGeSt",
"sTGunStHErightOFWaygOEsTO");

        /// <summary>
        /// Same 25-column card with the filler rows reordered. A blank panel holding the word
        /// Simulator is cut into the lower rows. This variant is the one framed by AsciiArt and
        /// TitleDisplay.
        /// </summary>
        public static string AsciiCardSim =>
            Utility.Join(
"hEBigGesTgUnSTheRiGHTofwa",
"BiGGEStGuNSTHeRiGhtofwaYG",
"AYgOEStoTHEbIgGeSTguNstHe",
"FwayG ________   ___ UNst",
"eStG / ___/ _ | / _ \\ eSt",
"Tof / /__/ __ |/ , _/ GUN",
"tgU \\___/_/ |_/_/|_| stOT",
" _      _____   ___  ____",
"| | /| / / _ | / _ \\/ __/",
"| |/ |/ / __ |/ , _/\\ \\  ",
"|__/|__/_/ |_/_/|_/___/ I",
"                       gG",
"GgesTGunstHerIGHtOFWAYgOE",
"IghTOfWAYgOeStOTHeBIgGeSt",
"NStHErI           StOtHEb",
"ghtoFW  Simulator  oTHEbi",
"GUnsTHE           OeStoTh",
"tHEriGHtoFwaygOeStOthEbiG",
"GoestOthebiGGEstGUnsthERI",
"sTGunStHErightOFWaygOEsTO");

        /// <summary>
        /// The Clear border is applied first, so it sits inside the Box border. Swapping the two
        /// calls would put the Clear frame outermost.
        /// </summary>
        public static string AsciiArt =>
            AsciiCardSim
                .WrapBorder(Border.Clear)
                .WrapBorder(Border.Box);

        /// <summary>
        /// The boxed large logo comes first, and the two caption lines follow it through Join's
        /// default separator.
        /// </summary>
        public static string Logo => new[]
        {
            JallalioLogoLarge.WrapBorder(Border.Box),
            " https://www.gx.example/ ",
            "     JALLALIO SOFTWARE     "
        }.Join();

        /// <summary>
        /// Joining with two NewLines leaves one blank line between the paragraphs.
        /// </summary>
        public static string Background => new[]
        {
            "This app began as a personal \"game aid\" to explore " +
            "various aspects of the game in an attempt to never lose " +
            "again to a 10-year-old boy. It may be useful to you. " +
            "It may not. Either way, it is FREE.",

            "Thank you to Sam, Randy, and Steve Jackson Games for " +
            "designing the sixth edition, which continues to create " +
            "fond Car Wars memories in a new generation.",
        }.Join(Environment.NewLine + Environment.NewLine);

        /// <summary>
        /// With a single element, Join inserts no separator, so the result is just this sentence.
        /// </summary>
        public static string Status => new[]
        {
            "Please keep in mind that some features are incomplete " +
            "and may never be completed, while others were intentionally " +
            "redacted from your version.",
        }.Join(Environment.NewLine + Environment.NewLine);

        /// <summary>
        /// Single-element array, so the output is exactly this sentence; the separator only matters
        /// if more paragraphs are added.
        /// </summary>
        public static string DiceImages => new[]
        {
            "The images of dice used in references and simulation " +
            "logs were hand-drawn by the \"Unofficial Car Wars\" " +
            "Discord's @DiceSketcher.",
        }.Join(Environment.NewLine + Environment.NewLine);
        
        /// <summary>
        /// Builds a nested quote block. Each quoted paragraph is wrapped to a 54-wide cell with
        /// Border.NoVertical, and the cells are joined with blank lines. The whole block is then
        /// wrapped again to 58 with Border.BoxNoVert, so the outer frame is 4 columns wider than
        /// the inner cells. The intro and closing sentences are joined around the block with blank
        /// lines.
        /// </summary>
        public static string EquipmentTechLevels => new[]
        {
            "On 2022-07-11, @RoadWarden shared the following via " +
            "the \"Unofficial Car Wars\" Discord:",

            new[]
            {
                ("I've build a spreadsheet that divides all of the " +
                "CW6e equipment into technology levels that tell you " +
                "where the equipment can be obtained or repaired. " +
                "This is designed to facilitate campaign games where " +
                "the players may find themselves in e.g. a small town " +
                "in the middle of nowhere, and asking themselves very " +
                "important questions like \"Is there a shop here who " +
                "can repair my shot-up Betatron? Or at least sell me " +
                "some steel plate to weld over the holes from our " +
                "last fight?\"").WrapLinesInCell(54, Border.NoVertical),

                ("Additionally, I've given each Tech Level some " +
                "additional capability attributes to provide " +
                "more granularity in the availability of " +
                "equipment manufacturing and repair capabilities. " +
                "Eg, what if the garage you're holed up in the rough " +
                "part of a big city doesn't have hoists for moving " +
                "large pieces of equipment around? What if the " +
                "refugee camp's only welder is on the fritz?").WrapLinesInCell(54, Border.NoVertical),

                ("The spreadsheet can be found at this link: " +
                "https://docs.example/spreadsheets/tech-levels").WrapLinesInCell(54, Border.NoVertical)
            }
            .Join(Environment.NewLine + Environment.NewLine)
            .WrapLinesInCell(58, Border.BoxNoVert),

            "Tech Levels and required capability attributes " +
            "presented in this app are sourced from his amazing creativity."
        }.Join(Environment.NewLine + Environment.NewLine);

        /// <summary>
        /// EULA comes first, followed by the fiction disclaimer, separated by a blank line.
        /// </summary>
        public static string Legal => new[]
        {
            EULA,
            "Any cars portrayed in this app are fictitious. No identification " +
            "with actual cars (living or deceased) is intended or should be " +
            "inferred. Some 1/64th scale cars were painted during the " +
            "programming of this app.",
        }.Join(Environment.NewLine + Environment.NewLine);

        /// <summary>
        /// Constant so it can be embedded in Legal and used on its own.
        /// </summary>
        public const string EULA =
            "THE SOFTWARE IS PROVIDED \"AS IS\", WITHOUT WARRANTY OF ANY KIND, " +
            "EXPRESS OR IMPLIED, INCLUDING BUT NOT LIMITED TO THE WARRANTIES " +
            "OF MERCHANTABILITY, FITNESS FOR A PARTICULAR PURPOSE AND " +
            "NONINFRINGEMENT. IN NO EVENT SHALL THE AUTHORS OR COPYRIGHT HOLDERS " +
            "BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER LIABILITY, WHETHER IN AN " +
            "ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM, OUT OF OR IN " +
            "CONNECTION WITH THE SOFTWARE OR THE USE OR OTHER DEALINGS IN THE " +
            "SOFTWARE.";
            
        /// <summary>
        /// Uses Markdown reference-link syntax: "[...][*]" points to the "[*]: ..." definition
        /// placed after a blank line. The line breaks are "\n", not Environment.NewLine.
        /// </summary>
        public const string SjgOnlinePolicyText =
            "Car Wars is a trademark of Steve Jackson Games, and its rules and " +
            "art are copyrighted by Steve Jackson Games. All rights are " +
            "reserved by Steve Jackson Games. This game aid is the original " +
            "creation of Jordan Pike and is released for free distribution, " +
            "and not for resale, under the permissions granted in the " +
            "[Steve Jackson Games Online Policy][*].\n\n" +
            "[*]: http://www.sjgames.com/general/online_policy.html";

        /// <summary>
        /// Each (name, notice) tuple becomes two lines. Entries are separated by blank lines and
        /// keep the order listed here.
        /// </summary>
        public static string Credits => new[]
        {
            ("Box2DSharp", "Copyright (c) Erin Catto, JunChao Liang."),
            ("CommandLineUtils", "Copyright (c) Nate McMaster."),
            ("GitVersioning", "Copyright (c) Andrew Arnott."),
            ("ImageSharp", "Copyright (c) Six Labors and contributors."),
            ("Markdig", "Copyright (c) Alexandre Mutel."),
            ("MetroLog", "Copyright (c) The MetroLog Team."),
            ("\"Overpass Mono\" font", "Copyright (c) Red Hat, Inc."),
            ("\"Hack\" font", "Copyright (c) Source Foundry."),
            ("\"Jallalio-42\" font", "Copyright (c) Jordan Pike."),
        }.Select(o => o.Item1 + Environment.NewLine + o.Item2).Join(Environment.NewLine + Environment.NewLine);

        /// <summary>
        /// The two lines are joined first and then framed together in a double box.
        /// </summary>
        public static string Advertisement =>
            new[]
            {
                "Go buy more Car Wars products at:",
                "https://carwars.sjgames.com/"
            }
            .Join()
            .WrapBorder(Border.DoubleBox);

        /// <summary>
        /// Composes the title screen from three parts on every read: the Angle-framed info block,
        /// the framed card art and the caption.
        /// </summary>
        public static string TitleDisplay
        {
            get
            {
                // The empty strings give blank rows at the top and bottom inside the Angle frame.
                // A null Product or Version becomes "", leaving an empty row in place of that
                // value.
                var info = new[]
                {
                    "",
                    "Jallalio Car Wars Simulator",
                    "Copyright (c) 2022-2023 Jordan Pike.",
                    "All Rights Reserved.",
                    "",
                    UserAgent.Product ?? "",
                    UserAgent.Version ?? "",
                    ""
                }
                .Join()
                .WrapBorder(Border.Angle);

                // Same two-step framing as AsciiArt, Clear inside Box.
                var art = AsciiCardSim
                    .WrapBorder(Border.Clear)
                    .WrapBorder(Border.Box);

                // The info block is embedded as one entry among blank spacer lines. IfRedacted
                // chooses between the two labels. WhereNotNull drops any null entry before Join.
                var caption = new[]
                {
                    "",
                    "",
                    info,
                    "",
                    "",
                    "an unofficial \"game aid\"",
                    RedactedUtility.IfRedacted("(INTERNAL USE ONLY)", "(REDACTED version)"),
                    "",
                    "for",
                    "",
                    new[]
                    {
                        "C A R   W A R S",
                        "(sixth edition)"
                    }
                    .Join().WrapBorder(Border.Box)
                }
                .WhereNotNull()
                .Join();

                // One row of three cells: the art, an empty spacer cell and the caption, with
                // content centered.
                return new[] { new[] { art, "", caption } }
                    .ToCell(alignment: ContentAlign.Center);
            }
        }
    }
}
