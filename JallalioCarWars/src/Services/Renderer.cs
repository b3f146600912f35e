/*
 * Renders car builds, single cards, dashboards and whole game tables to PNG images with
 * ImageSharp. Each card image is drawn once by CreateImageForCache and kept in CardImageCache
 * under the full set of options used to draw it. The grid overload of CreateImage lays those
 * cached card images out in rows, with an optional framed, rotated label. The two car-level
 * builders stack several such panels around a middle section, add an optional caption on top and
 * stamp EXIF metadata. The public Render, RenderStream and RenderToStream wrappers pick a layout,
 * then save to a path or write to a stream.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using Jallalio.CarWars.Assets;
using Jallalio.CarWars.Cards;
using Jallalio.CarWars.Simulation;
using Path = System.IO.Path;

namespace Jallalio.CarWars.Services;

public class Renderer : Service
{
    /// <summary>
    /// Fully transparent black. It is the whole-image background when no override colour is given.
    /// </summary>
    private static Color BackgroundColor { get; } = Color.Black.WithAlpha(0.0f);

    /// <summary>
    /// Mid grey at GoldenRatio.BF alpha. It is used for labelled side panels and as the caption
    /// background.
    /// </summary>
    private static Color BackgroundPanelColor { get; } = Color.Parse("606060").WithAlpha(GoldenRatio.BF);

    private static readonly object @lock = new();

    private CarBuilder Builder { get; }

    /// <summary>
    /// One default DrawingOptions instance, shared by every text draw in this class, including the
    /// static dashboard renderer.
    /// </summary>
    private static DrawingOptions DrawingOptions { get; } = new();

    private TextOptions CardTextRendererOptions { get; }

    private TextOptions LabelTextRendererOptions { get; }

    private const float Dpi            = 300f;
    /// <summary>
    /// Every card image is scaled to exactly this many pixels wide. Grid layouts step columns by
    /// CardWidth + CardPadding, which is 225 px.
    /// </summary>
    private const int CardWidth        = 220;
    private const int CardPadding      = 5;
    private const int LabelPadding     = 5;

    /// <summary>
    /// HeaderRatio is used the same way for header-only cards. Both ratios turn the fixed card
    /// width into a card height in the constructor.
    /// </summary>
    private const float MiniEuroCardRatio = 0.6567164f; // width divided by height
    private const float HeaderRatio       = 2.7525773f;

    /// <summary>
    /// Set once in the constructor from CardWidth and the two ratios. Detail cards use
    /// FullCardHeight and header-only cards use HeaderCardHeight.
    /// </summary>
    private readonly int FullCardHeight;
    private readonly int HeaderCardHeight;

    /// <summary>
    /// The key holds the card, detail flag, tech display, code flag, background override and
    /// printable flag. Changing any one of them renders and stores a separate image. Entries are
    /// never removed here, and the same image instance is returned for every equal key, so it stays
    /// shared for the renderer's lifetime.
    /// </summary>
    private ConcurrentDictionary<(Card, bool, TechDisplay, bool, Color?, bool), Image<Rgba32>> CardImageCache { get; }

    public Renderer(CarBuilder builder)
    {
        Builder = builder;
        // Text is measured and drawn at the fonts' own 72 dpi; the images are then scaled to size.
        CardTextRendererOptions = new TextOptions(Loader.GetFont(Loader.FontName.OverpassMonoRegular, 16));
        LabelTextRendererOptions = new TextOptions(Loader.GetFont(Loader.FontName.OverpassMonoBold, 24));
        // 220 / 0.6567164 rounds to 335 and 220 / 2.7525773 rounds to 80, so full cards are
        // 220x335 and header cards are 220x80.
        FullCardHeight = (int)MathF.Round(CardWidth / MiniEuroCardRatio);
        HeaderCardHeight = (int)MathF.Round(CardWidth / HeaderRatio);
        CardImageCache = new();
    }

    /// <summary>
    /// Builds a framed caption badge. The text is drawn twice as an outline (mid grey at width 1,
    /// dark at 0.5), then filled in light grey. It is scaled to 40 px tall and set 5 px inside
    /// three nested 1 px rectangles.
    /// </summary>
    private Image<Rgba32> CreateImage(Color bg, string label)
    {
        var labelBounds = TextMeasurer.Measure(label, LabelTextRendererOptions);
        var labelTextSize = (labelBounds.Width, labelBounds.Height);

        // The 4 extra pixels, with the text drawn at (2, 2), leave a 2 px margin on every side so
        // the outline strokes are not clipped.
        using var labelImage = new Image<Rgba32>(
            MathUtility.Ceiling(labelTextSize.Width) + 4,
            MathUtility.Ceiling(labelTextSize.Height) + 4,
            bg.WithAlpha(0.0f));

        var p = new PointF(2, 2);

        var cmid = Color.Parse("808080");
        var clow = Color.Parse("303030");
        var chigh = Color.Parse("d0d0d0");

        labelImage.Mutate(o =>
        {
            o.DrawTextBorder(DrawingOptions, label, LabelTextRendererOptions.Font, cmid, p, 1.0f);
            o.DrawTextBorder(DrawingOptions, label, LabelTextRendererOptions.Font, clow,   p, 0.5f);
            o.DrawText(DrawingOptions, label, LabelTextRendererOptions.Font, chigh, p);
            // A width of 0 keeps the aspect ratio, so every badge's text block ends up 40 px tall
            // whatever the font metrics.
            o.Resize(0, 40);
        });

        // The frame is the resized label plus LabelPadding on each side, so a badge is always 50
        // px tall.
        var image = new Image<Rgba32>(
            labelImage.Size().Width + LabelPadding * 2,
            labelImage.Size().Height + LabelPadding * 2,
            bg.WithAlpha(0.0f));

        image.Mutate(o =>
        {
            var highPen = new Pen(chigh, 1.0f);
            var midPen = new Pen(cmid, 1.0f);
            var lowPen = new Pen(clow, 1.0f);

            // The three 1 px rectangles are dark at the edge, light one pixel in and mid grey two
            // pixels in. The width and height are reduced by 1, 3 and 5 so that each stroke stays
            // inside the image.
            o.Draw(lowPen, new RectangleF(0, 0, image.Width - 1, image.Height - 1));
            o.Draw(midPen, new RectangleF(2, 2, image.Width - 5, image.Height - 5));
            o.Draw(highPen, new RectangleF(1, 1, image.Width - 3, image.Height - 3));

            var x = 5f;
            var y = 5f;

            // (5, 5) matches LabelPadding, which centres the label inside the frame.
            o.DrawImage(labelImage, Point.Ceiling(new PointF(x, y)), 1f);
        });

        return image;
    }

    /// <summary>
    /// Draws a panel of cached card images, one row per outer array entry. It returns null when
    /// there are no cards: a null array, no rows, or only null or empty rows. Colons on the label
    /// choose its side: "front" goes on top, ":left" on the left, "right:" on the right and
    /// ":back:" at the bottom. The caller owns and disposes the returned image.
    /// </summary>
    private Image<Rgba32>? CreateImage(Card[][]? cards, bool detail, TechDisplay tech, Color bg, string? label, bool? printable = null)
    {
        // Max over nullable lengths ignores null rows and yields null when nothing is left, so
        // this becomes 0. The longest row sets the column count, and shorter rows are centred
        // later.
        var width = cards?.Max(o => o?.Length) ?? 0;
        var height = cards?.Length ?? 0;

        if (width == 0 || height == 0)
        {
            return null;
        }

        var labelHeight = 0;
        var labelWidth = 0;
        var labelPosition = Sides.Front;

        var labelTextSize = FontRectangle.Empty;

        // The sign of the inset offset passed to DrawTextInset. It is flipped for the back label,
        // so that label's inset runs the other way.
        var delta = 0.5f;

        if (label != null)
        {
            if (label.StartsWith(':'))
            {
                if (label.EndsWith(':'))
                {
                    labelPosition = Sides.Back;
                    delta *= -1;
                }
                else
                {
                    labelPosition = Sides.Left;
                }
            }

            else if (label.EndsWith(':'))
            {
                labelPosition = Sides.Right;
            }


            // Trim removes every leading and trailing colon, so ":back:" becomes "BACK" before it
            // is measured.
            label = label.Trim(':').ToUpperInvariant();

            labelTextSize = TextMeasurer.Measure(label, LabelTextRendererOptions);
        }

        // Sized like the badge label, with a 2 px margin all round. It is disposed in the finally
        // block once it has been drawn into the panel.
        Image<Rgba32>? labelImage =
            label != null ? new(
                MathUtility.Ceiling(labelTextSize.Width) + 4,
                MathUtility.Ceiling(labelTextSize.Height) + 4,
                bg.WithAlpha(0)) : null;
        try
        {
            var tcolor = Color.Gray;

            if (label != null)
            {
                var p = new PointF(2, 2);

                labelImage?.Mutate(o =>
                {
                    o.DrawTextInset(DrawingOptions, label, LabelTextRendererOptions.Font, tcolor, p, delta);
                    // The label is scaled to 30 px tall first. Rotating afterwards makes side
                    // labels 30 px wide and read vertically: the left one turned 270 degrees and
                    // the right one 90 degrees.
                    o.Resize(0, 30);
                    if (labelPosition == Sides.Left)
                    {
                        o.Rotate(RotateMode.Rotate270);
                    }
                    else if (labelPosition == Sides.Right)
                    {
                        o.Rotate(RotateMode.Rotate90);
                    }
                });
                // Side labels reserve a column and top or bottom labels reserve a row, each the
                // label size plus CardPadding. Both are used below to size the panel and to offset
                // the cards.
                if (labelPosition is Sides.Left or Sides.Right)
                {
                    labelWidth = (labelImage?.Width ?? 0) + CardPadding;
                }
                else
                {
                    labelHeight = (labelImage?.Height ?? 0) + CardPadding;
                }
            }

            var cardHeight = detail ? FullCardHeight : HeaderCardHeight;

            // Labelled panels get a translucent backing of the given colour. Unlabelled ones are
            // fully transparent.
            Color bgPanel = labelImage != null ? bg.WithAlpha(GoldenRatio.BF) : bg.WithAlpha(0);

            // && binds tighter than ||, so the backing is cleared for detail panels unless
            // printable is explicitly false, and for header panels only when printable is
            // explicitly true.
            if (detail && printable is true or null || !detail && printable is true)
            {
                bgPanel = bg.WithAlpha(0);
            }

            // Example: one row of two detail cards with a 30 px front label gives labelHeight 35.
            // The panel is then 5 + 2*225 = 455 wide and 35 + 5 + 340 = 380 tall.
            var image =
                new Image<Rgba32>(
                    labelWidth + CardPadding + width * (CardWidth + CardPadding),
                    labelHeight + CardPadding + height * (cardHeight + CardPadding),
                    bgPanel);



            image.Mutate(o =>
            {
                // The border is translucent on detail panels and opaque on header-only panels.
                if (labelImage != null)
                {
                    var c = Color.Parse("404040");
                    var border = new Pen(
                        c.WithAlpha(detail ? GoldenRatio.BF : 1.0f),
                        2.0f);
                    o.Draw(
                        border,
                        new RectangleF(
                            0,
                            0,
                            image.Width - 1,
                            image.Height - 1));
                    o.Draw(
                        border,
                        o.BuildCorners(10.0f));

                    float labelX = CardPadding;
                    float labelY = CardPadding;
                    // Front and back labels are centred horizontally. Side labels are centred
                    // vertically, with left labels at CardPadding and right labels flush to the
                    // right edge minus CardPadding.
                    if (labelPosition == Sides.Front)
                    {
                        labelX = (image.Width - labelImage.Width) / 2.0f;
                    }
                    else if (labelPosition == Sides.Back)
                    {
                        labelX = (image.Width - labelImage.Width) / 2.0f;
                        labelY = image.Height - labelImage.Height - 5f;
                        // The reserved height was only needed to size the panel. Zeroing it here,
                        // before the card loop reads it, lets the cards start at the top with the
                        // label below them. The right label is handled the same way through
                        // labelWidth.
                        labelHeight = 0;
                    }
                    else if (labelPosition == Sides.Left)
                    {
                        labelX = CardPadding;
                        labelY = (image.Height - labelImage.Height) / 2.0f;
                    }
                    else if (labelPosition == Sides.Right)
                    {
                        labelX = image.Width - labelImage.Width - CardPadding;
                        labelY = (image.Height - labelImage.Height) / 2.0f;
                        labelWidth = 0;
                    }
                    o.DrawImage(labelImage, Point.Ceiling(new PointF(labelX, labelY)), 1f);
                }

                foreach (var v in cards.Indexed())
                {
                    foreach (var vv in v.Value.Indexed())
                    {
                        // Cards are drawn without code, on a transparent version of the panel
                        // colour. When printable is unspecified it follows the detail flag.
                        var c = GetImage(vv.Value, detail, tech, false, bgPanel.WithAlpha(0), printable ?? detail);
                        // x is the label column, plus a centring offset of half the missing cells
                        // times the 225 px pitch (truncated), plus padding and the column offset.
                        // Example: with width 2 and a one-card row, the offset is 112 px, which
                        // centres the card.
                        o.DrawImage(c, new Point(labelWidth + (int)(((width - v.Value.Length) / 2.0f) * (CardWidth + CardPadding)) + CardPadding + vv.Index * (CardWidth + CardPadding), labelHeight + CardPadding + v.Index * (cardHeight + CardPadding)), 1f);
                    }
                }

                if (labelImage != null)
                {
                    // This runs after the cards are drawn, so the CropToCard pass covers them too.
                    // It applies only to labelled panels.
                    o.CropToCard(o.GetCurrentSize(), 10.0f);
                }
            });

            return image;
        }
        finally
        {
            // Disposed whether drawing succeeds or throws. Only the returned panel outlives this
            // method.
            labelImage?.Dispose();
        }
    }

    /// <summary>
    /// The caption text is the label wrapped in quote marks by StringUtility.Wrap, then the cost on
    /// the next line. WhereNotNull drops a missing label, which leaves only the cost. The text is
    /// rendered as a framed badge on the panel colour.
    /// </summary>
    private Image<Rgba32> CreateCaptionImage(CarConstruction cc)
    {
        var captionText = Utility.Join(
            new[]
            {
                cc.Label == null ? null : StringUtility.Wrap(cc.Label, "\"", "\""),
                $"{cc.GetCost()}"
            }.WhereNotNull(),
            Environment.NewLine);

        return CreateImage(
            bg: BackgroundPanelColor,
            captionText);
    }

    /// <summary>
    /// Lays a build out from its 4x4 binder grid, where X is the row and Y the column. The outer
    /// ring becomes four labelled sides and four corner cells, and the inner 2x2 becomes the
    /// middle. When ToBinderBuild yields null, the standard layout is used instead.
    /// </summary>
    public Image<Rgba32>? CreateBinderBuildImage(CarConstruction cc, bool detail, TechDisplay tech, bool includeCaption, Color? bgOverride = null, int? targetWidth = null, bool? printable = null)
    {
        var layout = cc.ToBinderBuild();
        if (layout == null)
        {
            return CreateImage(
                cc,
                detail,
                tech,
                includeCaption,
                bgOverride,
                targetWidth,
                printable);
        }

        using var caption = includeCaption ? CreateCaptionImage(cc) : null;

        // The four corner positions are fetched in one call. corners[0] to corners[3] are then
        // used as front-left, front-right, back-left and back-right, in the order listed here.
        var corners = Builder.GetCards(new[]
        {
            layout[new Position { X = 0, Y = 0 }],
            layout[new Position { X = 0, Y = 3 }],
            layout[new Position { X = 3, Y = 0 }],
            layout[new Position { X = 3, Y = 3 }],
        }).ToArray();

        // Front and Back are single rows of two cards, so they read horizontally. Left and Right
        // are two rows of one card, so they stack vertically. Mid is a 2x2 block and each corner
        // is a single cell.
        var parts = new
        {
            Front = new Card[][]
            {
                Builder.GetCards(new[]
                {
                    layout[new Position { X = 0, Y = 1 }],
                    layout[new Position { X = 0, Y = 2 }],
                }).ToArray(),
            },
            Left = new Card[][]
            {
                Builder.GetCards(new[]
                {
                    layout[new Position { X = 1, Y = 0 }],
                }).ToArray(),
                Builder.GetCards(new[]
                {
                    layout[new Position { X = 2, Y = 0 }],
                }).ToArray(),
            },
            Right = new Card[][]
            {
                Builder.GetCards(new[]
                {
                    layout[new Position { X = 1, Y = 3 }],
                }).ToArray(),
                Builder.GetCards(new[]
                {
                    layout[new Position { X = 2, Y = 3 }],
                }).ToArray(),
            },
            Back = new Card[][]
            {
                Builder.GetCards(new[]
                {
                    layout[new Position { X = 3, Y = 1 }],
                    layout[new Position { X = 3, Y = 2 }],
                }).ToArray(),
            },
            Mid = new Card[][]
            {
                Builder.GetCards(new[]
                {
                    layout[new Position { X = 1, Y = 1 }],
                    layout[new Position { X = 1, Y = 2 }],
                }).ToArray(),
                Builder.GetCards(new[]
                {
                    layout[new Position { X = 2, Y = 1 }],
                    layout[new Position { X = 2, Y = 2 }],
                }).ToArray(),
            },
            FL = new Card[][]
            {
                new[]
                {
                    corners[0]
                }
            },
            FR = new Card[][]
            {
                new[]
                {
                    corners[1]
                }
            },
            BL = new Card[][]
            {
                new[]
                {
                    corners[2]
                }
            },
            BR = new Card[][]
            {
                new[]
                {
                    corners[3]
                }
            },
        };

        using var front = CreateImage(
            parts.Front,
            detail,
            tech,
            BackgroundPanelColor,
            label: "front",
            printable);

        using var left = CreateImage(
            parts.Left,
            detail,
            tech,
            BackgroundPanelColor,
            label: ":left",
            printable);

        using var right = CreateImage(
            parts.Right,
            detail,
            tech,
            BackgroundPanelColor,
            label: "right:",
            printable);

        using var back = CreateImage(
            parts.Back,
            detail,
            tech,
            BackgroundPanelColor,
            label: ":back:",
            printable);

        // The middle and corner pieces have no label, so their panel colour is made fully
        // transparent.
        using var mid = CreateImage(
            parts.Mid,
            detail,
            tech,
            BackgroundPanelColor.WithAlpha(0f),
            null,
            printable);

        using var fl = CreateImage(
            parts.FL,
            detail,
            tech,
            BackgroundPanelColor.WithAlpha(0f),
            null,
            printable);

        using var fr = CreateImage(
            parts.FR,
            detail,
            tech,
            BackgroundPanelColor.WithAlpha(0f),
            null,
            printable);

        using var bl = CreateImage(
            parts.BL,
            detail,
            tech,
            BackgroundPanelColor.WithAlpha(0f),
            null,
            printable);

        using var br = CreateImage(
            parts.BR,
            detail,
            tech,
            BackgroundPanelColor.WithAlpha(0f),
            null,
            printable);

        // A 3x3 table of piece sizes in screen order: the front row, then the left/mid/right row,
        // then the back row. A missing piece counts as 0x0.
        var sizes = new[]
        {
            new[]
            {
                (fl?.Width ?? 0, fl?.Height ?? 0),
                (front?.Width ?? 0, front?.Height ?? 0),
                (fr?.Width ?? 0, fr?.Height ?? 0)
            },
            new[]
            {
                (left?.Width ?? 0, left?.Height ?? 0),
                (mid?.Width ?? 0, mid?.Height ?? 0),
                (right?.Width ?? 0, right?.Height ?? 0),
            },
            new[]
            {
                (bl?.Width ?? 0, bl?.Height ?? 0),
                (back?.Width ?? 0, back?.Height ?? 0),
                (br?.Width ?? 0, br?.Height ?? 0)
            }
        };

        // x is the widest row's total width and y is the sum of each row's tallest piece. Both are
        // used only to size the canvas.
        var x = sizes.Select(o => o.Sum(oo => oo.Item1)).Max();
        var y = sizes.Select(o => o.Max(oo => oo.Item2)).Sum();

        // Each column's width is its widest piece across all rows, and each row's height is its
        // tallest piece. These cell sizes keep the three columns aligned from row to row.
        var widths  = new[] { sizes.Select(o => o[0].Item1).Max(), sizes.Select(o => o[1].Item1).Max(), sizes.Select(o => o[2].Item1).Max() };
        var heights = sizes.Select(o => o.Max(oo => oo.Item2)).ToArray();

        // The three CardPadding allowances make room on the canvas only. The pieces themselves are
        // placed edge to edge within the column grid.
        var w = Math.Max(caption?.Width ?? 0, x + 3 * CardPadding);
        var h = (caption?.Height ?? 0) + CardPadding + (3 * CardPadding + y);

        const int leftMargin = CardPadding;

        var image = new Image<Rgba32>(w, h, bgOverride ?? BackgroundColor);

        // Drawing starts at the left margin, just below the caption and one padding down.
        var origin = new Point(leftMargin, (caption?.Height ?? 0) + CardPadding);

        image.Mutate(o =>
        {
            if (caption != null)
            {
                o.DrawImage(caption, Point.Empty, 1f);
            }

            if (fl != null)
            {
                // Left-column pieces are right-aligned and right-column pieces left-aligned, with
                // the middle column centred. Top-row pieces sit on the row's bottom edge and
                // bottom-row pieces hang from its top edge. This packs every piece toward the
                // middle.
                o.DrawImage(fl, new Point(
                    origin.X + widths[0] - fl.Width,
                    origin.Y + heights[0] - fl.Height), 1f);
            }
            origin = new Point(origin.X + widths[0], origin.Y);
            if (front != null)
            {
                o.DrawImage(front, new Point(origin.X + (widths[1] - front.Width) / 2, origin.Y + heights[0] - front.Height), 1f);
            }
            origin = new Point(origin.X + widths[1], origin.Y);
            if (fr != null)
            {
                o.DrawImage(fr, new Point(origin.X, origin.Y + heights[0] - fr.Height), 1f);
            }

            // Each row resets x to the left margin and moves y down by the previous row's height.
            origin = new Point(leftMargin, origin.Y + heights[0]);

            if (left != null)
            {
                o.DrawImage(left, new Point(
                    origin.X + widths[0] - left.Width,
                    origin.Y + (heights[1] - left.Height) / 2), 1f);
            }
            origin = new Point(origin.X + widths[0], origin.Y);
            if (mid != null)
            {
                o.DrawImage(mid, new Point(origin.X + (widths[1] - mid.Width) / 2, origin.Y + (heights[1] - mid.Height) / 2), 1f);
            }
            origin = new Point(origin.X + widths[1], origin.Y);
            if (right != null)
            {
                o.DrawImage(right, new Point(origin.X, origin.Y + (heights[1] - right.Height) / 2), 1f);
            }

            origin = new Point(leftMargin, origin.Y + heights[1]);

            if (bl != null)
            {
                o.DrawImage(bl, new Point(
                    origin.X + widths[0] - bl.Width,
                    origin.Y), 1f);
            }
            origin = new Point(origin.X + widths[0], origin.Y);
            if (back != null)
            {
                o.DrawImage(back, new Point(origin.X + (widths[1] - back.Width) / 2, origin.Y), 1f);
            }
            origin = new Point(origin.X + widths[1], origin.Y);
            if (br != null)
            {
                o.DrawImage(br, origin, 1f);
            }
        });

        SetMetadata(image, cc);

        return image;
    }

    /// <summary>
    /// Standard layout as vertical bands, from top to bottom: front, then left/mid/right side by
    /// side, then crew, then back. Front, crew and back are centred horizontally. The optional
    /// targetWidth rescales the finished image, caption included.
    /// </summary>
    public Image<Rgba32>? CreateImage(CarConstruction cc, bool detail, TechDisplay tech, bool includeCaption = true, Color? bgOverride = null, int? targetWidth = null, bool? printable = null)
    {
        var bg = BackgroundColor;
        var bgPanel = BackgroundPanelColor;

        using var caption = includeCaption ? CreateCaptionImage(cc) : null;

        var layout = Builder.ToLayout(cc);

        // The largest number of images side by side in any band. For example, a middle band with
        // left, mid and right present gives 3. It sets how many horizontal gaps the width needs.
        var columns  = new[] { layout.Front?.Any() ?? false ? 1 : 0, (layout.Left?.Any() ?? false ? 1 : 0) + (layout.Mid?.Any() ?? false ? 1 : 0) + (layout.Right?.Any() ?? false ? 1 : 0), layout.Crew?.Any() ?? false ? 1 : 0, layout.Back?.Any() ?? false ? 1 : 0 }.Max();
        // bands counts the vertical bands present, at most 4. It sets how many
        // vertical gaps the height needs.
        var bands    = new[] { layout.Front?.Any() ?? false ? 1 : 0, new[] { layout.Left?.Any() ?? false ? 1 : 0, layout.Mid?.Any() ?? false ? 1 : 0, layout.Right?.Any() ?? false ? 1 : 0 }.Max() , layout.Crew?.Any() ?? false ? 1 : 0, layout.Back?.Any() ?? false ? 1 : 0 }.Sum();

        using var front = CreateImage(
            layout.Front,
            detail,
            tech,
            bgPanel,
            label: "front",
            printable);

        using var left = CreateImage(
            layout.Left,
            detail,
            tech,
            bgPanel,
            label: ":left",
            printable);

        using var right = CreateImage(
            layout.Right,
            detail,
            tech,
            bgPanel,
            label: "right:",
            printable);

        using var back = CreateImage(
            layout.Back,
            detail,
            tech,
            bgPanel,
            label: ":back:",
            printable);

        // Mid and crew have no label and are drawn on a transparent version of the override or
        // default background.
        using var mid = CreateImage(
            layout.Mid,
            detail,
            tech,
            (bgOverride ?? bg).WithAlpha(0.0f),
            null,
            printable);

        using var crew = CreateImage(
            layout.Crew,
            detail,
            tech,
            (bgOverride ?? bg).WithAlpha(0.0f),
            null,
            printable);

        // The widest band wins, and the middle band's width is the sum of its three parts.
        var w = new[]
        {
            front?.Width ?? 0,
            new[] { left?.Width ?? 0, mid?.Width ?? 0, right?.Width ?? 0 }.Sum(),
            crew?.Width  ?? 0,
            back?.Width  ?? 0,
        }.Max();

        // The middle band's height. It is used to push mid down so that it sits against the crew
        // band.
        var midheight = new[]
        {
            left?.Height ?? 0,
            mid?.Height  ?? 0,
            right?.Height ?? 0
        }.Max();

        var h = new[]
        {
            front?.Height ?? 0,
            new[] { left?.Height ?? 0, mid?.Height  ?? 0, right?.Height ?? 0 }.Max(),
            crew?.Height  ?? 0,
            back?.Height  ?? 0,
        }.Sum();

        // Example: left 70, mid 455 and right 70 give w = 595. With three columns the width is 10
        // + 595 + 10 = 615, unless the caption is wider.
        var imageWidth = Math.Max(caption?.Width ?? 0, CardPadding*2 + w + (columns - 1) * CardPadding);
        var imageHeight = (caption?.Height ?? 0) + CardPadding + CardPadding*2 + h + (bands - 1) * CardPadding;

        var image = new Image<Rgba32>(
            imageWidth,
            imageHeight,
            bgOverride ?? bg);

        // Only the middle band moves origin.X. Every other band is centred against the full image
        // width.
        var origin = new Point(0, (caption?.Height ?? 0) + CardPadding);
        image.Mutate(o =>
        {
            if (caption != null)
            {
               o.DrawImage(caption, Point.Empty, 1f);
            }

            if (front != null)
            {
                o.DrawImage(front, new Point((int)((image.Width - front.Width) / 2.0f), CardPadding + origin.Y), 1f);
                // Each band that is present moves y down by its height plus one CardPadding.
                // Missing bands take no space.
                origin = new Point(0, origin.Y + (front?.Height ?? 0) + CardPadding);
            }

            if (left != null)
            {
                o.DrawImage(left, new Point(CardPadding + origin.X, CardPadding + origin.Y), 1f);
                origin = new Point(origin.X + (left?.Width ?? 0) + CardPadding, origin.Y);
            }

            if (mid != null)
            {
                // When a crew band follows, mid is bottom-aligned within the middle band.
                // Otherwise it is top-aligned like left and right.
                o.DrawImage(mid, new Point(CardPadding + origin.X, CardPadding + ( crew == null ? origin.Y : origin.Y + (midheight - mid.Height))), 1f);
                origin = new Point(origin.X + (mid?.Width ?? 0) + CardPadding, origin.Y);
            }

            if (right != null)
            {
                o.DrawImage(right, new Point(CardPadding + origin.X, CardPadding + origin.Y), 1f);
                origin = new Point(origin.X + (right?.Width ?? 0) + CardPadding, origin.Y);
            }

            // After the middle band, x resets and y moves past its tallest part. When all three
            // parts are missing, y stays put.
            if (left != null || mid != null || right != null)
            {
                origin = new Point(0, origin.Y + (new[] { left?.Height ?? 0, mid?.Height ?? 0, right?.Height ?? 0 }.Max()) + CardPadding);
            }
            else
            {
                origin = new Point(0, origin.Y);
            }

            if (crew != null)
            {
                o.DrawImage(crew, new Point((int)((image.Width - crew.Width) / 2.0f), CardPadding + origin.Y), 1f);
                origin = new Point(0, origin.Y + (crew?.Height ?? 0) + CardPadding);
            }

            if (back != null)
            {
                o.DrawImage(back, new Point((int)((image.Width - back.Width) / 2.0f), CardPadding + origin.Y), 1f);
            }

            // A height of 0 keeps the aspect ratio. Because this runs last in the same Mutate, the
            // caption scales along with the cards.
            if (targetWidth != null)
            {
                o.Resize(targetWidth.Value, 0);
            }
        });

        // Metadata is attached after resizing, so it is part of the saved file.
        SetMetadata(image, cc);


        return image;
    }

    /// <summary>
    /// Always uses the binder layout. The image is disposed in the finally block whether saving
    /// succeeds or throws.
    /// </summary>
    public void RenderBinderBuild(CarConstruction cc, bool detail, TechDisplay tech, bool includeCaption, Color? bg, string path)
    {
        var image = CreateBinderBuildImage(cc, detail, tech, includeCaption, bg);

        try
        {
            EnsureDirectoryForPath(path);
            image!.Save(path);
        }
        finally
        {
            image?.Dispose();
        }
    }

    /// <summary>
    /// printable is forced to false here. The PNG stream is rewound to position 0 so the caller can
    /// read it from the start, and the caller owns the stream.
    /// </summary>
    public Stream RenderStream(CarConstruction cc, bool detail, TechDisplay tech, bool preferBinderLayout, bool includeCaption, Color? bg = null)
    {
        var image = !preferBinderLayout
            ? CreateImage(cc, detail, tech, includeCaption, bg, printable: false)
            : CreateBinderBuildImage(cc, detail, tech, includeCaption, bg, printable: false);

        try
        {
            var dst = new MemoryStream();
            image!.SaveAsPng(dst);
            dst.Position = 0;
            return dst;
        }
        finally
        {
            image?.Dispose();
        }
    }

    /// <summary>
    /// Writes the PNG into the caller's stream at its current position. The stream is neither
    /// rewound nor closed.
    /// </summary>
    public async Task RenderToStream(Stream stream, CarConstruction cc, bool detail, TechDisplay tech, bool preferBinderLayout, bool includeCaption, bool printable, Color? bg = null)
    {
        var image = !preferBinderLayout
            ? CreateImage(cc, detail, tech, includeCaption, bg, printable: printable)
            : CreateBinderBuildImage(cc, detail, tech, includeCaption, bg, printable: printable);

        try
        {
            await image!.SaveAsPngAsync(stream);
        }
        finally
        {
            image?.Dispose();
        }
    }

    /// <summary>
    /// The same layout choice as RenderStream, with the branches written in the opposite order. The
    /// save folder is created if it is missing.
    /// </summary>
    public void Render(CarConstruction cc, bool detail, TechDisplay tech, bool preferBinderLayout, bool includeCaption, Color? bg, string path, bool? printable = null)
    {
        using var image = preferBinderLayout
            ? CreateBinderBuildImage(cc, detail, tech, includeCaption, bg, printable: printable)
            : CreateImage(cc, detail, tech, includeCaption, bg, printable: printable);

        EnsureDirectoryForPath(path);
        image!.Save(path);
    }

    /// <summary>
    /// Creates the EXIF profile when it is absent. The build's token goes into ImageDescription, so
    /// a saved image carries the build it shows.
    /// </summary>
    private static void SetMetadata(Image image, CarConstruction cc)
    {
        image.Metadata.ExifProfile ??= new ExifProfile();
        image.Metadata.ExifProfile.SetValue(ExifTag.Software, "cwsim/" + UserAgent.Version);
        image.Metadata.ExifProfile.SetValue(ExifTag.ImageDescription, cc.ToToken());
    }

    /// <summary>
    /// The description is the card's name and type. When NullIf yields null (its predicate tests
    /// for a default Id), the fixed title text is used instead.
    /// </summary>
    private static void SetMetadata(Image image, Card card)
    {
        image.Metadata.ExifProfile ??= new ExifProfile();
        image.Metadata.ExifProfile.SetValue(ExifTag.Software, "cwsim/" + UserAgent.Version);
        image.Metadata.ExifProfile.SetValue(ExifTag.ImageDescription, card.NullIf(o => o.Id == default)?.X(o => $"{o.NameString} ({o.TypeString})") ?? "Jallalio Car Wars Sim");
    }

    /// <summary>
    /// A bare file name has no directory part, so nothing is created. Directory.CreateDirectory
    /// does nothing when the folder already exists.
    /// </summary>
    private static void EnsureDirectoryForPath(string path)
    {
        var dir = Path.GetDirectoryName(path) ?? "";
        if (!string.IsNullOrWhiteSpace(dir))
        {
            Directory.CreateDirectory(dir);
        }
    }

    /// <summary>
    /// Always renders the detail, auto-tech, non-printable version through the cache. The cached
    /// image is encoded but kept, because the cache still holds it.
    /// </summary>
    public Stream RenderStream(Card card)
    {
        var image = GetImage(card, true, TechDisplay.Auto, false, null, false);
        var result = new MemoryStream();
        image.SaveAsPng(result);
        result.Position = 0;
        return result;
    }

    /// <summary>
    /// Goes through the cache like every other single-card path, so a repeat call with the same
    /// options reuses the stored image.
    /// </summary>
    public void Render(Card card, bool detail, TechDisplay tech, bool code, string path, Color? bgOverride = null)
    {
        var image = GetImage(card, detail, tech, code, bgOverride, false);
        EnsureDirectoryForPath(path);
        image.Save(path);
    }

    /// <summary>
    /// The whole option tuple is the key, so a given card only reaches CreateImageForCache again
    /// when some option differs.
    /// </summary>
    private Image<Rgba32> GetImage(Card card, bool detail, TechDisplay tech, bool code, Color? bgOverride, bool printable)
    {
        return CardImageCache.GetOrAdd((card, detail, tech, code, bgOverride, printable), () => (CreateImageForCache(card, detail, tech, code, bgOverride, printable)));
    }

    private Image<Rgba32> CreateImageForCache(Card card, bool detail, TechDisplay tech, bool code, Color? bgOverride, bool printable)
    {
        // The final size: 220x335 for detail cards or 220x80 for header cards, whatever size the
        // text measures.
        var target = new Size(CardWidth, detail ? FullCardHeight : HeaderCardHeight);

        var text = card.ToTextCard(detail, tech, code);

        var color = Color.ParseHex(card.HexColor);
        var bgcolor = Color.Black;
        var fgcolor = Color.WhiteSmoke;

        // Writes the card's Id, or a fixed title when it is blank. This runs only on cache misses.
        Console.WriteLine(card.Id.ToString().NullIfWhitespace() ?? "Jallalio.CarWars");

        var textBounds = TextMeasurer.Measure(text, CardTextRendererOptions);
        // The padding is half the sum of width*AF*0.1 and height*AF*0.1, rounded up, so larger
        // text blocks get proportionally wider margins.
        var padding = MathF.Ceiling((textBounds.Width * GoldenRatio.AF * 0.1f + textBounds.Height * GoldenRatio.AF * 0.1f) / 2);
        var textSize = new SizeF(MathF.Ceiling(textBounds.Width + padding * 2), MathF.Ceiling(textBounds.Height + padding * 2));

        using var image = new Image<Rgba32>(
            (int)MathF.Ceiling(textSize.Width),
            (int)MathF.Ceiling(textSize.Height),
            (bgOverride ?? Color.Transparent).WithAlpha(0f));

        var size = image.Size();

        // The gradient runs diagonally from one image-width above the top-left corner to one
        // image-width below the bottom-right corner. It is transparent at both ends and strongest
        // between the two golden-ratio stops.
        var from = new PointF(0, -size.Width);
        var to   = new PointF(size.Width, size.Height + size.Width);

        var colorGradient = new LinearGradientBrush(from, to, GradientRepetitionMode.None,
            new[]
            {
                new ColorStop(0.000f, color.WithAlpha(0.0f)),
                new ColorStop(GoldenRatio.BF, color.WithAlpha(GoldenRatio.AF)),
                new ColorStop(GoldenRatio.AF, color.WithAlpha(GoldenRatio.BF)),
                new ColorStop(1.000f, color.WithAlpha(0.0f)),
            });

        var font = CardTextRendererOptions.Font;

        using var border = CreateBorderImage(size, padding, bgcolor);

        image.Mutate(o =>
        {
            // Non-printable cards get a translucent black fill with the colour gradient over it.
            // Printable cards keep a transparent background.
            if (!printable)
            {
                o.Fill(bgcolor.WithAlpha(GoldenRatio.BF));
                o.Fill(colorGradient);
            }

            // There are three text styles. Cards with a default Id get grey text when printable,
            // or layered outlines when not. Other printable cards get a coloured outline with
            // black text, and other on-screen cards get a black outline with light text.
            if (card.Id == default)
            {
                if (printable)
                {
                    o.DrawText(DrawingOptions, text, font, Color.Gray.WithAlpha(GoldenRatio.AF), new PointF(padding, padding));
                }
                else
                {
                    o.DrawTextBorder(DrawingOptions, text, font, fgcolor.WithAlpha(GoldenRatio.HalfBF), new PointF(padding, padding), GoldenRatio.AF);
                    o.DrawTextBorder(DrawingOptions, text, font, color.WithAlpha(GoldenRatio.HalfBF), new PointF(padding, padding), GoldenRatio.BF);
                    o.DrawText(DrawingOptions, text, font, bgcolor, new PointF(padding, padding));
                }
            }
            else if (printable)
            {
                o.DrawTextBorder(DrawingOptions, text, font, color.WithAlpha(GoldenRatio.AF), new PointF(padding, padding), GoldenRatio.BF);
                o.DrawText(DrawingOptions, text, font, bgcolor, new PointF(padding, padding));
            }
            else
            {
                o.DrawTextBorder(DrawingOptions, text, font, bgcolor, new PointF(padding, padding), 0.5f);
                o.DrawText(DrawingOptions, text, font, fgcolor, new PointF(padding, padding));
            }

            // Shaping and the border overlay happen at text resolution. The final Resize then
            // stretches the image to the exact card size, which can change its aspect ratio.
            o.CropToCard(size, padding);

            o.DrawImage(border, 1f);
            o.Resize(target);
        });

        // A fresh transparent canvas at the target size. The card is composited onto it with
        // DestOut and then with a normal draw.
        var result = new Image<Rgba32>(target.Width, target.Height, (bgOverride ?? Color.Transparent).WithAlpha(0f));
        result.Mutate(o =>
        {
            o.DrawImage(image, PixelColorBlendingMode.Normal, PixelAlphaCompositionMode.DestOut, 1f);
            o.DrawImage(image, 1f);
        });

        SetMetadata(result, card);

        return result;
    }

    /// <summary>
    /// Fills a canvas with the colour, shapes it with CropToCard, then clones it 4 px smaller in
    /// each dimension. That clone is punched out at offset (2, 2) with DestOut, which leaves an
    /// outline about 2 px thick in the card's shape.
    /// </summary>
    private static Image<Rgba32> CreateBorderImage(Size size, float padding, Color bgcolor)
    {
        var border = new Image<Rgba32>(size.Width, size.Height, bgcolor);
        border.Mutate(o =>
        {
            o.CropToCard(o.GetCurrentSize(), padding);
        });
        using var inside = border.Clone(o =>
        {
            o.Resize(border.Width - 4, border.Height - 4);
        });
        border.Mutate(o =>
        {
            o.SetGraphicsOptions(new GraphicsOptions { Antialias = true, AlphaCompositionMode = PixelAlphaCompositionMode.DestOut });
            o.DrawImage(inside, new Point(2, 2), 1.0f);
        });

        return border;
    }

    /// <summary>
    /// Composes the playfield snapshot in the centre, with up to four dashboards in bands above and
    /// below it and up to four build images in columns to its left and right. A fifth car makes the
    /// index switches throw InvalidOperationException.
    /// </summary>
    public void Render(Game game, string path, bool includeDashboards = false, bool includeBuilds = false)
    {
        var padding = 20;

        var buildWidth = 450;

        const int playfieldMaxSize = 500;

        const int dashboardWidth = 240;

        var table = game.Table;
        using var playfield = new PlayfieldDrawer(game, playfieldMaxSize, includeDashboards);

        var dashboards = table.Cars
            .EmptyIf(_ => !includeDashboards)
            .Indexed()
            .Select(o =>
            {
                // Players are numbered from 1 by their order in table.Cars.
                return CreateImage(o.Value.Object.Dashboard!, o.Value.Object.Color.To6(), $"Player {o.Index + 1}", dashboardWidth);
            })
            .ToArray();

        var builds = table.Cars
            .EmptyIf(_ => !includeBuilds)
            .Indexed()
            .Select(o =>
            {
                // Builds are header-only cards with a caption, scaled to 450 px wide.
                return CreateImage(o.Value.Object.Build, detail: false, TechDisplay.Auto, includeCaption: true, bgOverride: null, buildWidth);
            })
            .ToArray();

        // build the final image

        var dwidth  = dashboards.Select(o => o.Width).Append(0).Max();
        // Append(0) keeps Max from throwing when dashboards or builds are turned off and the
        // sequences are empty.
        var dheight = dashboards.Select(o => o.Height).Append(0).Max();
        // The dashboard and build images are made once, measured here, drawn below and disposed
        // after saving.
        var bwidth  = builds.Select(o => o!.Width).Append(0).Max();

        // Example: a 500 px playfield with 450 px builds gives 80 + 500 + 900 = 1480 px. The
        // height likewise adds two dashboard bands.
        var fwidth  = padding * 4 + playfield.Width  + bwidth * 2;
        var fheight = padding * 4 + playfield.Height + dheight * 2;

        using var image = new Image<Rgba32>(fwidth, fheight, Color.Black.WithAlpha(0f));

        image.Mutate(o =>
        {
            // The playfield sits inside the build column on the left and the dashboard band on
            // top, each followed by a padding.
            var origin = new Point(padding + bwidth + padding, padding + dheight + padding);
            o.DrawImage(playfield.Snapshot(), origin, 1f);

            foreach (var item in dashboards.Indexed())
            {
                // The places run counter-clockwise from the bottom left: 0 below left, 1 below
                // right, 2 above right, 3 above left. Each is inset from the playfield's side
                // edges by one padding.
                Point point = item.Index switch
                {
                    0 => new Point(padding + bwidth + padding + padding                              , padding + dheight + padding + playfield.Height + padding),
                    1 => new Point(padding + bwidth + padding + playfield.Width - dwidth - padding   , padding + dheight + padding + playfield.Height + padding),
                    2 => new Point(padding + bwidth + padding + playfield.Width - dwidth - padding   , padding                                                ),
                    3 => new Point(padding + bwidth + padding + padding                              , padding                                                ),
                    _ => throw new InvalidOperationException()
                };
                origin = point;
                o.DrawImage(item.Value, origin, 1f);
            }

            foreach (var item in builds.Indexed())
            {
                var size = item.Value!.Size();
                // Builds use the same four corners, but in the outer columns. The bottom two are
                // aligned so their lower edge sits one padding above the image bottom.
                Point point = item.Index switch
                {
                    0 => new Point(padding                                         , padding + dheight + padding + playfield.Height + padding + dheight - size.Height        ),
                    1 => new Point(padding + bwidth + padding + playfield.Width + padding, padding + dheight + padding + playfield.Height + padding + dheight - size.Height),
                    2 => new Point(padding + bwidth + padding + playfield.Width + padding, padding                                                                           ),
                    3 => new Point(padding                                         , padding                                                                           ),
                    _ => throw new InvalidOperationException()
                };
                origin = point;
                o.DrawImage(item.Value, origin, 1f);
            }
        });
        EnsureDirectoryForPath(path);
        image.SaveAsPng(path);
        // The dashboard and build images are freed only after the composite has been saved,
        // because it is drawn from them.
        foreach (var item in dashboards.Concat(builds))
        {
            item?.Dispose();
        }
    }

    /// <summary>
    /// A standalone dashboard has no label and is 500 px wide, which comes out as 500x250.
    /// </summary>
    public void Render(Dashboard dashboard, Color color, string path)
    {
        using var image = CreateImage(dashboard, color, null, 500);
        EnsureDirectoryForPath(path);
        image.SaveAsPng(path);
    }

    /// <summary>
    /// Draws the board text centred on a fixed 1000x500 canvas tinted with the colour, adds the
    /// card-shaped border, then scales the result to targetWidth, keeping the 2:1 aspect ratio. The
    /// caller owns and disposes the returned image.
    /// </summary>
    internal static Image<Rgba32> CreateImage(Dashboard dashboard, Color color, string? label, int targetWidth)
    {
        var bgcolor = Color.Black;
        var fgcolor = Color.WhiteSmoke;

        var text = dashboard.ToBoardTextContent();

        var font = Loader.GetFont("HackNerdFont-Regular.ttf", 8, FontStyle.Bold);
        var ro = new TextOptions(font)
        {
            KerningMode = KerningMode.Normal,
            LineSpacing = 1
        };
        var bounds = TextMeasurer.Measure(text, ro);
        // Centres the text block. For example, 600x200 text bounds place it at (200, 150).
        var p = new PointF((1000 - bounds.Width) / 2, (500 - bounds.Height) / 2);

        const float padding = 250.0f;
        var image = new Image<Rgba32>(1000, 500, color.WithAlpha(GoldenRatio.HalfBF));
        var size = image.Size();
        using var border = CreateBorderImage(size, padding, color);

        image.Mutate(o =>
        {
            o.DrawTextBorder(DrawingOptions, text, ro.Font, bgcolor, p, 1f);
            o.DrawTextBorder(DrawingOptions, text, ro.Font, color, p, 0.5f);
            o.DrawText(DrawingOptions, text, ro.Font, fgcolor, p);

            // The same order as single cards: shape the canvas, overlay the border, then resize.
            o.CropToCard(size, padding);

            o.DrawImage(border, 1f);
            o.Resize(targetWidth, 0);
        });

        return image;
    }
}
