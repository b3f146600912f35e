/*
 * Holds a precomputed min, max, mean and standard deviation and formats them as text.
 */
namespace Jallalio.CarWars;

public readonly struct Statistics
{
    public int Min { get; init; }
    public int Max { get; init; }
    public float Mean { get; init; }
    public float StdDev { get; init; }

    /// <summary>
    /// Midpoint of the range: Min 2 and Max 7 give 4.5.
    /// </summary>
    public float Median => (Min + Max) / 2.0f;
    public string MeanString => $"{Mean,6:0.000}";
    public string StdDevString => $"{StdDev:±0.000}";
    public string MeanStdDevString => $"{Mean,6:0.000} {StdDev:±0.000}";
    public string RangeString => $"{$"[{Min}, {Max}]",8}";

    public override string ToString()
    {
        // A zero mean prints nothing.
        if (Mean == 0f)
            return string.Empty;

        return MeanStdDevString + ' ' + RangeString;
    }
}
