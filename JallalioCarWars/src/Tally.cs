namespace Jallalio.CarWars;

public class Tally
{
    /// <summary>
    /// The extreme start values let the first Add replace both Min and Max; Mean is NaN until Count
    /// is above zero. Each read gives a new tally, so adding to it never changes the next seed.
    /// </summary>
    public static Tally Seed => new Tally() { Min = float.MaxValue, Max = float.MinValue, Sum = 0, Count = 0 };
    public float Min { get; private set; }
    public float Max { get; private set; }
    public float Sum { get; private set; }
    public ushort Count { get; private set; }
    public float Mean => Sum / Count;
    public float Median => (Min + Max) / 2.0f;

    public void Add(float value)
    {
        Min = Math.Min(value, Min);
        Max = Math.Max(value, Max);
        Sum += value;
        // Count is a ushort, so after 65535 adds it wraps back to zero.
        Count++;
    }
}

public readonly struct TallyF
{
    public static readonly TallyF Seed = new TallyF() { Min = float.MaxValue, Max = float.MinValue, Sum = 0, Count = 0 };
    public float Min { get; init; }
    public float Max { get; init; }
    public float Sum { get; init; }
    public ushort Count { get; init; }
    public float Mean => Sum / Count;
    public float Median => (Min + Max) / 2.0f;

    /// <summary>
    /// Returns a new tally each time, so the Seed value is never changed.
    /// </summary>
    public static TallyF operator +(TallyF @this, float value)
    {
        return new TallyF()
        {
            Min = Math.Min(value, @this.Min),
            Max = Math.Max(value, @this.Max),
            Sum = value + @this.Sum,
            Count = (ushort)(@this.Count + 1),
        };
    }
}
