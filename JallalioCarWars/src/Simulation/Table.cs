/*
 * Models a play surface as its size, the car actors added to it, and starting placements for a
 * given car count. Enumerating a table yields its cars in the order they were added.
 */
using System.Collections;
using System.Drawing;

namespace Jallalio.CarWars.Simulation;

public class Table(SizeF? size = null) : IEnumerable
{
    /// <summary>
    /// The <see cref="GameTableSize"/> that was used when creating this instance, else <see langword="null"/>.
    /// </summary>
    public GameTableSize? Configuration { get; init; } = null;
    public SizeF Size { get; init; } = size ?? DefaultSize;

    /// <summary>
    /// Maps the preset to a size. A preset with no mapping passes null, so Size falls back to
    /// DefaultSize while Configuration still records the preset.
    /// </summary>
    public Table(GameTableSize size)
        : this(ToSizeF(size))
    {
        Configuration = size;
    }

    public IReadOnlyList<Actor<Car>> Cars => CarList;
    private List<Actor<Car>> CarList { get; } = [];

    public static SizeF DefaultSize => Playmat3x3;

    public static SizeF Playmat3x3 { get; } = new SizeF(11.43f, 11.43f);
    public static SizeF Playmat2x2 { get; } = new SizeF(7.62f, 7.62f);

    private static SizeF? ToSizeF(GameTableSize size) =>
        size switch
        {
            GameTableSize.Playmat3x3 => Playmat3x3,
            GameTableSize.Playmat2x2 => Playmat2x2,
            _ => null,
        };

    /// <summary>
    /// Delegates to Placement.DistributeEdge with the table's width and height, so the placements
    /// follow Size.
    /// </summary>
    public Placement[] Placements(int count) => Placement.DistributeEdge(Size.Width, Size.Height, count);

    public IEnumerator GetEnumerator() => Cars.GetEnumerator();

    public void Add(Actor<Car> value) => CarList.Add(value);
}
