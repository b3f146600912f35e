/*
 * Provides ImageSharp extension helpers that pick a black or white colour contrasting with a
 * pixel, draw text outlines and an engraved inset effect by stamping the same text many times at
 * small offsets, and crop an image to a given size with transparent rounded corners. The drawing
 * helpers return the context so calls can chain, and they rely on later draws landing on top of
 * earlier ones. CropToCard resizes first and then calls ApplyRoundedCorners, which builds the
 * corner shapes from the resized size through BuildCorners, erases them with DestOut compositing,
 * and then sets SrcOver again on the context.
 */
namespace Jallalio
{
    using SixLabors.Fonts;

    using SixLabors.ImageSharp;
    using SixLabors.ImageSharp.Drawing;
    using SixLabors.ImageSharp.Drawing.Processing;
    using SixLabors.ImageSharp.Processing;
    using SixLabors.ImageSharp.Formats;

    using System.Runtime.InteropServices;
    using SixLabors.ImageSharp.PixelFormats;

    public static class ImageSharpUtility
    {
        /// <summary>
        /// Picks white or black for a background pixel by integer weighted luminance on a 0 to 255
        /// scale, ignoring alpha. Pure red (255,0,0) gives 255*299/1000 = 76, so the result is
        /// White; pure green gives 149685/1000 = 149, so the result is Black.
        /// </summary>
        public static Color ToContrast(this Rgba32 @this)
        {
            // Counting the perceptive luminance - human eye favors green color... 
            int luminance = (@this.R * 299 + @this.G * 587 + @this.B * 114) / 1000;

            // The threshold is the midpoint of the byte range, so a luminance of exactly 128
            // counts as light and yields Black.
            if (luminance < 128)
            {
                return Color.White;
            }
            else
            {
                return Color.Black;
            }

        }

        /// <summary>
        /// Draws only an outline: the text is stamped 24 times in the given colour, at every point
        /// of a 5 by 5 grid of offsets in steps of delta around location except the centre, which
        /// is not drawn here. With delta 1 the outline reaches 2 pixels out on each side. Each
        /// stamp is a full text render, so one call costs 24 text draws.
        /// </summary>
        public static IImageProcessingContext DrawTextBorder(this IImageProcessingContext o,
            DrawingOptions options,
            string text, Font font, Color color, PointF location, float delta = 1)
        {

            // The first 8 stamps form the inner ring at one delta. The remaining 16 form the outer
            // ring at two deltas: the left column, then the top and bottom middles, then the right
            // column.
            return o.DrawText(options, text, font, color, new PointF(location.X - delta, location.Y - delta))
                .DrawText(options, text, font, color, new PointF(location.X - delta, location.Y))
                .DrawText(options, text, font, color, new PointF(location.X - delta, location.Y + delta))

                .DrawText(options, text, font, color, new PointF(location.X, location.Y - delta))
                .DrawText(options, text, font, color, new PointF(location.X, location.Y + delta))

                .DrawText(options, text, font, color, new PointF(location.X + delta, location.Y - delta))
                .DrawText(options, text, font, color, new PointF(location.X + delta, location.Y))
                .DrawText(options, text, font, color, new PointF(location.X + delta, location.Y + delta))

                .DrawText(options, text, font, color, new PointF(location.X - delta * 2, location.Y - delta * 2))
                .DrawText(options, text, font, color, new PointF(location.X - delta * 2, location.Y - delta))
                .DrawText(options, text, font, color, new PointF(location.X - delta * 2, location.Y))
                .DrawText(options, text, font, color, new PointF(location.X - delta * 2, location.Y + delta))
                .DrawText(options, text, font, color, new PointF(location.X - delta * 2, location.Y + delta * 2))

                .DrawText(options, text, font, color, new PointF(location.X - delta, location.Y - delta * 2))
                .DrawText(options, text, font, color, new PointF(location.X, location.Y - delta * 2))
                .DrawText(options, text, font, color, new PointF(location.X + delta, location.Y - delta * 2))

                .DrawText(options, text, font, color, new PointF(location.X - delta, location.Y + delta * 2))
                .DrawText(options, text, font, color, new PointF(location.X, location.Y + delta * 2))
                .DrawText(options, text, font, color, new PointF(location.X + delta, location.Y + delta * 2))

                .DrawText(options, text, font, color, new PointF(location.X + delta * 2, location.Y - delta * 2))
                .DrawText(options, text, font, color, new PointF(location.X + delta * 2, location.Y - delta))
                .DrawText(options, text, font, color, new PointF(location.X + delta * 2, location.Y))
                .DrawText(options, text, font, color, new PointF(location.X + delta * 2, location.Y + delta))
                .DrawText(options, text, font, color, new PointF(location.X + delta * 2, location.Y + delta * 2));

        }

        /// <summary>
        /// Uses the same 24-offset outline as the overload above but takes no DrawingOptions, so
        /// each stamp uses the context's current drawing options.
        /// </summary>
        public static IImageProcessingContext DrawTextBorder(this IImageProcessingContext o,
            string text, Font font, Color color, PointF location, float delta = 1)
        {
            return o.DrawText(text, font, color, new PointF(location.X - delta, location.Y - delta))
                .DrawText(text, font, color, new PointF(location.X - delta, location.Y))
                .DrawText(text, font, color, new PointF(location.X - delta, location.Y + delta))

                .DrawText(text, font, color, new PointF(location.X, location.Y - delta))
                .DrawText(text, font, color, new PointF(location.X, location.Y + delta))

                .DrawText(text, font, color, new PointF(location.X + delta, location.Y - delta))
                .DrawText(text, font, color, new PointF(location.X + delta, location.Y))
                .DrawText(text, font, color, new PointF(location.X + delta, location.Y + delta))

                .DrawText(text, font, color, new PointF(location.X - delta * 2, location.Y - delta * 2))
                .DrawText(text, font, color, new PointF(location.X - delta * 2, location.Y - delta))
                .DrawText(text, font, color, new PointF(location.X - delta * 2, location.Y))
                .DrawText(text, font, color, new PointF(location.X - delta * 2, location.Y + delta))
                .DrawText(text, font, color, new PointF(location.X - delta * 2, location.Y + delta * 2))

                .DrawText(text, font, color, new PointF(location.X - delta, location.Y - delta * 2))
                .DrawText(text, font, color, new PointF(location.X, location.Y - delta * 2))
                .DrawText(text, font, color, new PointF(location.X + delta, location.Y - delta * 2))

                .DrawText(text, font, color, new PointF(location.X - delta, location.Y + delta * 2))
                .DrawText(text, font, color, new PointF(location.X, location.Y + delta * 2))
                .DrawText(text, font, color, new PointF(location.X + delta, location.Y + delta * 2))

                .DrawText(text, font, color, new PointF(location.X + delta * 2, location.Y - delta * 2))
                .DrawText(text, font, color, new PointF(location.X + delta * 2, location.Y - delta))
                .DrawText(text, font, color, new PointF(location.X + delta * 2, location.Y))
                .DrawText(text, font, color, new PointF(location.X + delta * 2, location.Y + delta))
                .DrawText(text, font, color, new PointF(location.X + delta * 2, location.Y + delta * 2));
        }

        /// <summary>
        /// Produces an engraved look: rings around the text are drawn in greys, lighter toward the
        /// lower right and darker toward the upper left, and then the glyph shapes at location are
        /// erased so the text becomes a transparent hole framed by the bevel. Only ShapeOptions and
        /// Transform are taken from options; its GraphicsOptions are replaced by the two sets built
        /// below.
        /// </summary>
        public static IImageProcessingContext DrawTextInset(this IImageProcessingContext o,
            DrawingOptions options,
            string text, Font font, Color color, PointF location, float delta = 1)
        {
            // Short hex greys run from dark to light: outside 111, shadow 444, se 888, nw aaa.
            // WithAlpha(1) keeps each of them fully opaque.
            var shadow = Color.Parse("444").WithAlpha(1);
            var outside = Color.Parse("111").WithAlpha(1);
            var nw = Color.Parse("aaa").WithAlpha(1);
            var se = Color.Parse("888").WithAlpha(1);

            // SrcOver lets each later stamp paint over earlier ones, so the draw order below
            // decides which shade wins where stamps overlap.
            var ringOptions = new DrawingOptions
            {
                GraphicsOptions = new GraphicsOptions
                {
                    Antialias = true,
                    AlphaCompositionMode = SixLabors.ImageSharp.PixelFormats.PixelAlphaCompositionMode.SrcOver
                },
                ShapeOptions = options.ShapeOptions,
                Transform = options.Transform
            };

            // DestOut removes destination alpha wherever the source has coverage, scaled by that
            // coverage. The source colour plays no part, so the Red used with it only marks the
            // area.
            var cutOutOptions = new DrawingOptions
            {
                GraphicsOptions = new GraphicsOptions
                {
                    Antialias = true,
                    AlphaCompositionMode = SixLabors.ImageSharp.PixelFormats.PixelAlphaCompositionMode.DestOut
                },
                ShapeOptions = options.ShapeOptions,
                Transform = options.Transform
            };

            // Order matters. The lower and right outer sides are drawn in se first. The upper and
            // left outer sides follow in shadow, which paints over the bottom-left corner already
            // drawn in se. The inner ring comes next in outside, nw and then outside again. The
            // cut-out is last so that it punches through every ring drawn before it.
            return o
                // north west to south east
                .DrawText(ringOptions, text, font, se, new PointF(location.X - delta * 2, location.Y + delta * 2))
                .DrawText(ringOptions, text, font, se, new PointF(location.X - delta, location.Y + delta * 2))
                .DrawText(ringOptions, text, font, se, new PointF(location.X, location.Y + delta * 2))
                .DrawText(ringOptions, text, font, se, new PointF(location.X + delta, location.Y + delta * 2))
                .DrawText(ringOptions, text, font, se, new PointF(location.X + delta * 2, location.Y + delta * 2))
                .DrawText(ringOptions, text, font, se, new PointF(location.X + delta * 2, location.Y - delta))
                .DrawText(ringOptions, text, font, se, new PointF(location.X + delta * 2, location.Y + delta))
                .DrawText(ringOptions, text, font, se, new PointF(location.X + delta * 2, location.Y))

                // south east to north west
                .DrawText(ringOptions, text, font, shadow, new PointF(location.X - delta * 2, location.Y - delta * 2))
                .DrawText(ringOptions, text, font, shadow, new PointF(location.X - delta, location.Y - delta * 2))
                .DrawText(ringOptions, text, font, shadow, new PointF(location.X, location.Y - delta * 2))
                .DrawText(ringOptions, text, font, shadow, new PointF(location.X + delta, location.Y - delta * 2))
                .DrawText(ringOptions, text, font, shadow, new PointF(location.X + delta * 2, location.Y - delta * 2))
                .DrawText(ringOptions, text, font, shadow, new PointF(location.X - delta * 2, location.Y - delta))
                .DrawText(ringOptions, text, font, shadow, new PointF(location.X - delta * 2, location.Y + delta))
                .DrawText(ringOptions, text, font, shadow, new PointF(location.X - delta * 2, location.Y))

                .DrawText(ringOptions, text, font, outside, new PointF(location.X - delta, location.Y))

                .DrawText(ringOptions, text, font, nw, new PointF(location.X + delta, location.Y))
                .DrawText(ringOptions, text, font, nw, new PointF(location.X - delta, location.Y + delta))
                .DrawText(ringOptions, text, font, nw, new PointF(location.X, location.Y + delta))
                .DrawText(ringOptions, text, font, nw, new PointF(location.X + delta, location.Y + delta))

                // north west to south east
                .DrawText(ringOptions, text, font, outside, new PointF(location.X - delta, location.Y - delta))
                .DrawText(ringOptions, text, font, outside, new PointF(location.X, location.Y - delta))
                .DrawText(ringOptions, text, font, outside, new PointF(location.X + delta, location.Y - delta))

                .DrawText(cutOutOptions, text, font, Color.Red, location);
        }

        /// <summary>
        /// Scales to cover size and crops the overflow so the result is exactly size, then erases
        /// the four corners to transparency with radius cornerRadius.
        /// </summary>
        public static IImageProcessingContext CropToCard(this IImageProcessingContext @this, Size size, float cornerRadius)
            => @this.Resize(new ResizeOptions { Size = size, Mode = ResizeMode.Crop })
                .ApplyRoundedCorners(cornerRadius);

        private static IImageProcessingContext ApplyRoundedCorners(this IImageProcessingContext @this, float cornerRadius)
        {

            var corners = BuildCorners(@this, cornerRadius);

            // SetGraphicsOptions changes the context for all following operations, so the fills
            // below erase pixels rather than paint them.
            @this.SetGraphicsOptions(new GraphicsOptions { Antialias = true, AlphaCompositionMode = SixLabors.ImageSharp.PixelFormats.PixelAlphaCompositionMode.DestOut });
            // cut out the corners
            foreach (var path in corners) @this = @this.Fill(Color.Red, path);

            // Sets SrcOver with antialiasing so that draws chained after CropToCard paint
            // normally. These are fresh options, not whatever the context held before the call.
            @this.SetGraphicsOptions(new GraphicsOptions { Antialias = true, AlphaCompositionMode = SixLabors.ImageSharp.PixelFormats.PixelAlphaCompositionMode.SrcOver });
            return @this;
        }

        /// <summary>
        /// Returns the four corner regions to be erased, sized to the context's current image,
        /// which after the Resize in CropToCard is the target size.
        /// </summary>
        public static IPathCollection BuildCorners(this IImageProcessingContext @this, float cornerRadius)
        {
            Size size = @this.GetCurrentSize();

            // The notch is the square at the image corner minus the circle of radius cornerRadius
            // whose edge touches both sides, leaving the sliver outside the arc. The -0.5 shift
            // lines the shape up with pixel centres.
            IPath cornerTopLeft = new RectangularPolygon(-0.5f, -0.5f, cornerRadius, cornerRadius)
                .Clip(new EllipsePolygon(cornerRadius - 0.5f, cornerRadius - 0.5f, cornerRadius));

            // These offsets carry a copy of the notch to the right and bottom edges. With width
            // 300 and cornerRadius 20 the notch is about 20 wide, so rightPos is 300 - 20 + 1 =
            // 281.
            float rightPos = size.Width - cornerTopLeft.Bounds.Width + 1;
            float bottomPos = size.Height - cornerTopLeft.Bounds.Height + 1;

            // Each rotation turns the top-left notch to face its matching corner before it is
            // shifted there; the top-left notch is used without moving it.
            var cornerTopRight = cornerTopLeft.RotateDegree(90).Translate(rightPos, 0);
            var cornerBottomLeft = cornerTopLeft.RotateDegree(-90).Translate(0, bottomPos);
            var cornerBottomRight = cornerTopLeft.RotateDegree(180).Translate(rightPos, bottomPos);

            return new PathCollection(cornerTopLeft, cornerBottomLeft, cornerTopRight, cornerBottomRight);
        }
    }
}
