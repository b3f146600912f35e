using System.Drawing;
using System.Numerics;

namespace Jallalio;

public static class ColorUtility
{
    /// <summary>
    /// Copies all four channels, alpha included.
    /// </summary>
    public static SixLabors.ImageSharp.Color To6(this Color @this) => new(new SixLabors.ImageSharp.PixelFormats.Rgba32(@this.R, @this.G, @this.B, @this.A));

    /// <summary>
    /// ImageSharp exposes its components as 0 to 1 floats. Casting after multiplying by 255
    /// truncates, so 0.999 becomes 254 and not 255.
    /// </summary>
    public static Color ToColor(this SixLabors.ImageSharp.Color @this) => ((Vector4)@this).X(o => Color.FromArgb((int)(o.W * 255), (int)(o.X * 255), (int)(o.Y * 255), (int)(o.Z * 255)));


    struct HslColor
    {
        /// <summary>
        /// Used only by ToString, to show the components on a 0 to 240 scale.
        /// </summary>
        const double SCALE = 240.0;

        public double Hue { get; }

        public double Saturation { get; }

        public double Luminosity { get; }

        public HslColor(Color rgb)
        {
            Hue = Saturation = Luminosity = 0.0;

            var r = rgb.R / 255.0;
            var g = rgb.G / 255.0;
            var b = rgb.B / 255.0;
            var max = double.Max(r, g);
            max = double.Max(max, b);
            var min = double.Min(r, g);
            min = double.Min(min, b);

            Luminosity = ((min + max) / 2.0);
            // Black returns early, leaving saturation and hue at 0.
            if (Luminosity <= 0)
                return;

            var d = max - min;
            Saturation = d;
            // A grey (d == 0) returns with hue 0. This also keeps the deltas below from dividing
            // by zero.
            if (Saturation > 0.0)
                Saturation = Saturation / (Luminosity <= 0.5 ? (max + min) : (2.0 - max - min));
            else
                return;

            var redDelta = (max - r) / d;
            var greenDelta = (max - g) / d;
            var blueDelta = (max - b) / d;

            // Hue is computed in sextant units 0 to 6, then divided by 6. Pure red (255, 0, 0)
            // takes the 5 + blueDelta path: 5 + 1 = 6, so hue is 1.0 rather than 0. Callers
            // therefore see hue in [0, 1].
            if (r == max)
                Hue = (g == min ? 5.0 + blueDelta : 1.0 - greenDelta);
            else if (g == max)
                Hue = (b == min ? 1.0 + redDelta : 3.0 - blueDelta);
            else
                Hue = (r == min ? 3.0 + greenDelta : 5.0 - redDelta);
            Hue = Hue / 6.0;
        }

        public override string ToString() => $"H: {Hue * SCALE:#0.##} S: {Saturation * SCALE:#0.##} L: {Luminosity * SCALE:#0.##}";

        public string ToRgbString() => ((Color)this).ToString();

        public static implicit operator HslColor(Color color) => new(color);

        public static implicit operator Color(HslColor hslColor)
        {
            var start = 0.0;
            var middle = 0.0;
            var end = 0.0;

            if (hslColor.Luminosity != 0)
            {
                if (hslColor.Saturation == 0)
                {
                    start = hslColor.Luminosity;
                    end = hslColor.Luminosity;
                    middle = hslColor.Luminosity;
                }
                else
                {
                    var temp2 = GetTemp2(hslColor);
                    var temp1 = 2.0 * hslColor.Luminosity - temp2;
                    start = GetColorComponent(temp1, temp2, hslColor.Hue + 0.3333333333333333);
                    middle = GetColorComponent(temp1, temp2, hslColor.Hue);
                    end = GetColorComponent(temp1, temp2, hslColor.Hue - 0.3333333333333333);
                }
            }

            // Components stay within [0, 1], so 255 times them fits a byte. Convert.ToByte rounds
            // rather than truncates.
            return Color.FromArgb(255, Convert.ToByte(255.0 * start), Convert.ToByte(255.0 * middle), Convert.ToByte(255.0 * end));
        }

        private static double GetColorComponent(double temp1, double temp2, double temp3)
        {
            // Callers pass hue plus or minus 1/3, with hue in [0, 1], so a single wrap brings
            // temp3 back into [0, 1].
            switch (temp3)
            {
                case < 0.0:
                    temp3++;
                    break;
                case > 1.0:
                    temp3--;
                    break;
            }

            // Piecewise ramp. Rising below 1/6, flat at temp2 up to 1/2, falling up to 2/3, and
            // flat at temp1 after that.
            if (temp3 < 0.16666666666666666)
                return temp1 + (temp2 - temp1) * 6.0 * temp3;

            if (temp3 < 0.5)
                return temp2;

            return temp3 < 0.6666666666666666 ? temp1 + (temp2 - temp1) * (0.6666666666666666 - temp3) * 6.0 : temp1;
        }

        private static double GetTemp2(HslColor hslColor)
        {
            // For L < 0.5 this is L * (1 + S), otherwise L + S - L * S. It is the upper bound of
            // the RGB components, and 2L minus it is the lower bound.
            return hslColor.Luminosity < 0.5 ? hslColor.Luminosity * (1.0 + hslColor.Saturation) : hslColor.Luminosity + hslColor.Saturation - hslColor.Luminosity * hslColor.Saturation;
        }

        public static Color ToRgbColor(double h, double sl, double l)
        {
            var red = l;
            var green = l;
            var blue = l;
            var v = (l <= 0.5) ? (l * (1.0 + sl)) : (l + sl - l * sl);
            if (v > 0)
            {
                // m and v are the smallest and largest channel. Each sextant (h * 6) decides which
                // channel takes v, which takes m, and which takes one of the two interpolated
                // middles.
                var m = l + l - v;
                var sv = (v - m) / v;
                h *= 6.0;
                var sextant = (int)h;
                var fract = h - sextant;
                var vsf = v * sv * fract;
                var mid1 = m + vsf;
                var mid2 = v - vsf;

                // Only sextants 0 to 5 have cases. Any other value leaves all three channels at l,
                // which is grey.
                switch (sextant)
                {
                    case 0:
                        red = v;
                        green = mid1;
                        blue = m;
                        break;
                    case 1:
                        red = mid2;
                        green = v;
                        blue = m;
                        break;
                    case 2:
                        red = m;
                        green = v;
                        blue = mid1;
                        break;
                    case 3:
                        red = m;
                        green = mid2;
                        blue = v;
                        break;
                    case 4:
                        red = mid1;
                        green = m;
                        blue = v;
                        break;
                    case 5:
                        red = v;
                        green = m;
                        blue = mid2;
                        break;
                }
            }

            return Color.FromArgb(255, Convert.ToByte(red * 255.0f), Convert.ToByte(green * 255.0f), Convert.ToByte(blue * 255.0f));
        }

        public static void ToHslColor(Color rgb, out double h, out double s, out double l)
        {
            h = s = l = 0.0;

            var r = rgb.R / 255.0;
            var g = rgb.G / 255.0;
            var b = rgb.B / 255.0;
            var max = Math.Max(r, g);
            max = Math.Max(max, b);
            var min = Math.Min(r, g);
            min = Math.Min(min, b);

            l = ((min + max) / 2.0);
            if (l <= 0.0)
                return;

            var d = max - min;
            s = d;
            if (s > 0)
                s = s / (l <= 0.5 ? (max + min) : (2 - max - min));
            else
                return;

            var redDelta = (max - r) / d;
            var greenDelta = (max - g) / d;
            var blueDelta = (max - b) / d;

            if (r == max)
                h = (g == min ? 5.0 + blueDelta : 1.0 - greenDelta);
            else if (g == max)
                h = (b == min ? 1.0 + redDelta : 3.0 - blueDelta);
            else
                h = (r == min ? 3.0 + greenDelta : 5.0 - redDelta);
            h = h / 6.0;
        }
    }

    static Auto<IDictionary<uint, string>> KnownColors { get; } = Auto.Create(CreateStandardColorNameLookup);
    /// <summary>
    /// Builds the name table once by reflecting over the static Color properties, with alpha
    /// removed. When several names share an RGB value, only the one reflection returns first is
    /// kept.
    /// </summary>
    private static IDictionary<uint, string> CreateStandardColorNameLookup()
    {
        var knownColors = new Dictionary<uint, string>();
        var colorProperties = typeof(Color).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
        foreach (var colorProperty in colorProperties)
        {
            Color color = (Color)(colorProperty.GetValue(null) ?? default(Color));
            var rgb = ToKey(Color.FromArgb(255, color.R, color.G, color.B));
            if (!knownColors.ContainsKey(rgb))
                knownColors.Add(rgb, colorProperty.Name.ToWords());
        }
        return knownColors;
    }

    /// <summary>
    /// Returns the "square" of the color distance between two colors.  Not quite distance, because we skip the
    /// expensive square root operation.  Since we're just trying to find the _closest_ distance, it's not signficant
    /// that we're not getting the actual distance, just a distance, and we can save a lot of time by avoiding the sqrt
    /// operation.
    /// </summary>
    /// <param name="color"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    static int RgbDistanceSquared(this Color @this, Color value)
    {
        var rD = @this.R - value.R;
        var gD = @this.G - value.G;
        var bD = @this.B - value.B;
        return (rD * rD) + (gD * gD) + (bD * bD);
    }

    /// <summary>
    /// Returns a hex value of the color, followed by a "name" of the color, based on a generated mapping between
    /// the colors known from System.Drawing.Color static named color values, and the mathematically closes color from
    /// that. The resulting output from the method is like:
    /// 
    /// #FFDF00 "Golden"
    /// #FFFF2A "Maize"
    /// #FFD70A "Golden"
    /// #FFCC00 "Mustard"
    /// #FFCC2A "Buttercup"
    /// 
    /// Note that these color names might not be historically accurate names for the colors, but it's meant to be
    /// a helpful tool (exhibit A, the color "maize" given above).
    /// </summary>
    /// <returns></returns>
    public static string ToHexNameString(this Color @this) => $"#{@this.ToRgbHexString()} \"{@this.FindClosestName()}\"";

    public static string FindClosestName(this Color @this)
    {
        //* look first to see if there is an exact match
        if (KnownColors.Value.TryGetValue(@this.ToKey(), out string? name))
            return name;

        //* otherwise, look for a closest match by "nearness" in the 3d space of r,g,b
        int closest = int.MaxValue;

        foreach (var knownColor in KnownColors.Value)
        {
            var distance = RgbDistanceSquared(@this, knownColor.Key.ToColorFromRgb());
            if (distance < closest)
            {
                name = knownColor.Value;
                closest = distance;
            }
        }

        // Can only be empty if the table holds no entries.
        return name ?? "";
    }

    /// <summary>
    /// Each channel is two upper-case hex digits, so the result is always eight characters.
    /// </summary>
    public static string ToArgbHexString(this Color @this) => $"{@this.A:X2}{@this.R:X2}{@this.G:X2}{@this.B:X2}";

    public static string ToRgbaHexString(this Color @this) => $"{@this.R:X2}{@this.G:X2}{@this.B:X2}{@this.A:X2}";

    public static string ToRgbHexString(this Color @this) => $"{@this.R:X2}{@this.G:X2}{@this.B:X2}";

    /// <summary>
    /// Derives a repeatable opaque colour from an int, so equal hash codes always give the same
    /// colour. Every channel ends up a multiple of 16 (0 to 240). For example, 0 gives all-zero
    /// nibbles, which is grey, so the a % 3 == 0 branch sets red to 0xF0 and the result is (240, 0,
    /// 0).
    /// </summary>
    public static Color ToColorFromHashCode(this int @this)
    {
        // Folds the upper 16 bits into the lower ones, because only the low 16 bits are read
        // below.
        @this ^= @this >> 16;

        // Each channel takes one nibble and moves it into the high half of its byte.
        byte r = (byte)(((@this >> 12) & 0xf) << 4);
        byte g = (byte)(((@this >> 8) & 0xf) << 4);
        byte b = (byte)(((@this >> 4) & 0xf) << 4);
        byte a = (byte)((@this & 0xf) << 4);

        // XOR with the fourth nibble, so that nibble still affects the colour even though alpha is
        // forced to 255.
        r ^= a;
        g ^= a;
        b ^= a;

        // Grey results (r == g == b) get one channel's high nibble inverted, so the colour always
        // has a visible hue. Which channel depends on the fourth nibble.
        if (r == g && r == b)
        {
            switch (a % 3)
            {
                case 0:
                    r = (byte)(~r & 0xF0);
                    break;
                case 1:
                    g = (byte)(~g & 0xF0);
                    break;
                default:
                    b = (byte)(~b & 0xF0);
                    break;
            }
        }

        return Color.FromArgb(255, r, g, b);
    }

    /// <summary>
    /// Converts a color to a "key" for use in the lookup dictionary for the well known colors.  The key must be
    /// unique for the color, and must not be built for an alpha'd color (because otherwise colors will not be
    /// found in the special lookup dictionary).
    /// </summary>
    /// <returns></returns>
    static uint ToKey(this Color @this) => BitConverter.ToUInt32(new[] { @this.B, @this.G, @this.R, (byte)0 }, 0);

    /// <summary>
    /// Same byte order as ToKey but keeps alpha, so the value reads as 0xAARRGGBB on little-endian
    /// machines.
    /// </summary>
    public static uint ToArgb(this Color @this) => BitConverter.ToUInt32(new[] { @this.B, @this.G, @this.R, @this.A }, 0);

    /// <summary>
    /// Inverse of ToKey. Alpha is always 255 on the way back.
    /// </summary>
    static Color ToColorFromRgb(this uint @this) => BitConverter.GetBytes(@this).X(o => Color.FromArgb(255, o[2], o[1], o[0]));

    public static Color ToColorFromArgb(this uint @this) => BitConverter.GetBytes(@this).X(o => Color.FromArgb(o[3], o[2], o[1], o[0]));

    public static Color ToColorFromRgbaHex(this string @this)
    {
        // No leading '#' is accepted. Three digits are doubled, so "F80" becomes FF8800. Every
        // other length, including eight digits, throws.
        switch (@this.Length)
        {
            case 3:
                return Color.FromArgb(255, 
                    byte.Parse(@this.Substring(0, 1) + @this.Substring(0, 1), System.Globalization.NumberStyles.HexNumber),
                    byte.Parse(@this.Substring(1, 1) + @this.Substring(1, 1), System.Globalization.NumberStyles.HexNumber),
                    byte.Parse(@this.Substring(2, 1) + @this.Substring(2, 1), System.Globalization.NumberStyles.HexNumber));
            case 6:
                return Color.FromArgb(255,
                    byte.Parse(@this.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                    byte.Parse(@this.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                    byte.Parse(@this.Substring(4, 2), System.Globalization.NumberStyles.HexNumber));
            default:
                throw new NotImplementedException("No color map for: " + @this);
        }
    }

    /// <summary>
    /// Generate a color from a given Hsv value
    /// </summary>
    /// <returns>a <see cref="Color"/>.</returns>
    public static Color FromHsv(double h, double s, double v)
    {
        // h is expected in [0, 1). The % 6 makes h = 1 wrap to sextant 0. A channel of 1 is 255.
        var hi = (int)(h * 6) % 6;
        var f = h * 6 - hi;
        var p = v * (1 - s);
        var q = v * (1 - f * s);
        var t = v * (1 - (1 - f) * s);

        return hi switch
        {
            0 => Color.FromArgb(255, (byte)Math.Min(v * 256, 255), (byte)Math.Min(t * 256, 255), (byte)Math.Min(p * 256, 255)),
            1 => Color.FromArgb(255, (byte)Math.Min(q * 256, 255), (byte)Math.Min(v * 256, 255), (byte)Math.Min(p * 256, 255)),
            2 => Color.FromArgb(255, (byte)Math.Min(p * 256, 255), (byte)Math.Min(v * 256, 255), (byte)Math.Min(t * 256, 255)),
            3 => Color.FromArgb(255, (byte)Math.Min(p * 256, 255), (byte)Math.Min(q * 256, 255), (byte)Math.Min(v * 256, 255)),
            4 => Color.FromArgb(255, (byte)Math.Min(t * 256, 255), (byte)Math.Min(p * 256, 255), (byte)Math.Min(v * 256, 255)),
            5 => Color.FromArgb(255, (byte)Math.Min(v * 256, 255), (byte)Math.Min(p * 256, 255), (byte)Math.Min(q * 256, 255)),
            _ => Color.FromArgb(0, 255, 255, 255)
        };
    }

    /// <summary>
    /// Integer luma with weights 299, 587 and 114 (sum 1000). Example: (255, 255, 255) gives 255,
    /// which is at least 128, so the result is black.
    /// </summary>
    public static Color ToContrast(this Color @this) => ((@this.R * 299) + (@this.G * 587) + (@this.B * 114)) / 1000 < 128 ? Color.White : Color.Black;

    public static Color ToComplementary(this Color @this)
    {
        var hslColor = new HslColor(@this);
        // Adds half a turn. Subtracting the integer part keeps hue in [0, 1), so 0.75 + 0.5
        // becomes 0.25.
        var hue = hslColor.Hue + 0.5;
        hue = hue - Math.Truncate(hue);
        return HslColor.ToRgbColor(hue, hslColor.Saturation, hslColor.Luminosity);
    }

    /// <summary>
    /// The same luma weights, but with a threshold of 150, so mid tones can pick differently here
    /// than in ToContrast.
    /// </summary>
    public static Color ToTextColor(this Color @this) => (((@this.R * 0.299) + (@this.G * 0.587) + (@this.B * 0.114)) > 150) ? Color.Black : Color.White;

    public static Color ToTriad1(this Color @this)
    {
        var hslColor = new HslColor(@this);
        // A third of a turn, wrapped the same way as in ToComplementary.
        var hue = hslColor.Hue + 0.3333333333333333;
        hue = hue - Math.Truncate(hue);
        return HslColor.ToRgbColor(hue, hslColor.Saturation, hslColor.Luminosity);
    }

    public static Color ToTriad2(this Color @this)
    {
        var hslColor = new HslColor(@this);
        // Two thirds of a turn, which gives the other triad member.
        var hue = hslColor.Hue + 0.6666666666666666;
        hue = hue - Math.Truncate(hue);
        return HslColor.ToRgbColor(hue, hslColor.Saturation, hslColor.Luminosity);
    }

    /// <summary>
    /// From wikipedia page: https://en.wikipedia.org/wiki/Alpha_compositing#Alpha_blending
    /// </summary>
    public static Color Blend(this Color @this, Color color)
    {
        // a1 is @this.A halved, rounding up. For example, 255 becomes 128.
        var a1 = (@this.A + 1) / 2;
        var a2 = color.A;
        // Each channel is the two colours' alpha-weighted average, that is the premultiplied sum
        // divided by the output alpha.
        var weight = Math.Max((a1 * 255) + (a2 * (255 - a1)), 1);
        var r = (byte)(((@this.R * a1 * 255) + (color.R * a2 * (255 - a1))) / weight);
        var g = (byte)(((@this.G * a1 * 255) + (color.G * a2 * (255 - a1))) / weight);
        var b = (byte)(((@this.B * a1 * 255) + (color.B * a2 * (255 - a1))) / weight);
        var a = (byte)(a1 + (a2 * (255 - a1) / 255));
        return Color.FromArgb(a, r, g, b);
    }

    /// <summary>
    /// Returns a mix of two colors.  A factor of 0.0 will return the @this color, 1.0 will return the other, and
    /// factors in between will return a blend.  Factors below 0 return the @this color and factors above 1 return
    /// the other, both without modification.
    /// </summary>
    public static Color Mix(this Color @this, Color color, double factor = 0.5)
    {
        // Out-of-range factors return one input unchanged, so no clamping is needed below.
        if (factor <= 0)
            return @this;
        else if (factor >= 1.0)
            return color;

        // Example: red 0 mixed with 200 at factor 0.25 gives 0 * 0.75 + 200 * 0.25 = 50. Alpha is
        // always taken from @this.
        var r = (byte)((@this.R * (1 - factor)) + (color.R * factor));
        var g = (byte)((@this.G * (1 - factor)) + (color.G * factor));
        var b = (byte)((@this.B * (1 - factor)) + (color.B * factor));
        return Color.FromArgb(@this.A, r, g, b);
    }

    /// <summary>
    /// Returns a mix of a bunch of colors. The weight of each color is still used in combination with the number
    /// of colors. Having 25 distinct colors won't swamp out a color that appears only once. The weights should
    /// still total to 1.0
    /// </summary>
    static Color Mix(this Color @this, IEnumerable<Tuple<Color, double>> colors)
    {
        var red = (double)@this.R;
        var green = (double)@this.G;
        var blue = (double)@this.B;
        var norm = 765.0;

        foreach (var (color, ratio) in colors)
        {
            red += color.R / norm * ratio;
            green += color.G / norm * ratio;
            blue += color.B / norm * ratio;
        }

        return Color.FromArgb(@this.A, (byte)red, (byte)green, (byte)blue);
    }
}
