/*
 * Checks the enum and type helpers that read Order, Display, Name, Key and Color attributes. It
 * also checks Auto rebuilding once per reset in each lazy mode, and the small value, static and
 * lock helpers.
 */
namespace Jallalio.CarWars.Tests.Library;

// reflection, attributes and enums
public class ReflectionTests
{
    [Flags]
    public enum Part
    {
        [Order(2), Display("Front armor"), Key("F"), Color("#f00")] Front = 1,
        [Order(1), Name("rear")] Back = 2,
        Side = 4,
    }

    [Key("truck"), Display("A truck")]
    public class Truck;

    [Fact]
    public void EnumsAndTypesReadTheirAttributes()
    {
        // Side has no Order attribute and comes first; then Back (1) and Front (2).
        Assert.Equal(new[] { Part.Side, Part.Back, Part.Front }, Enum<Part>.OrderedValues);
        Assert.Equal(2, Part.Front.ToOrderIndex());
        Assert.Equal("Front armor", Part.Front.ToDisplayValue());
        // Without a Display attribute, the member name is used.
        Assert.Equal("Back", Part.Back.ToDisplayValue());
        // A combination of flags has no single display value.
        Assert.Null((Part.Front | Part.Back).ToDisplayValue());
        Assert.Equal("rear", Part.Back.ToNameValue());
        Assert.Equal("F", Part.Front.ToKeyValue());
        Assert.Equal("#f00", Part.Front.ToColorValue());
        Assert.Equal(Part.Back, "Back".ToEnum<Part>());
        // An unknown name gives null rather than throwing.
        Assert.Null("Wheel".ToEnum<Part>());
        // 6 has two bits set.
        Assert.False(((short)6).IsSingleBit());

        Assert.Equal("A truck", typeof(Truck).ToDisplayValue());
        // Truck has Key and Display attributes but no Name, so ToName is null.
        Assert.Null(typeof(Truck).ToName());
        // DiscoverKeyTypes maps each Key attribute value to its type.
        Assert.Equal(typeof(Truck), typeof(Truck).DiscoverKeyTypes()["truck"]);
        Assert.Equal("Dictionary<String, List<Int32>>", typeof(Dictionary<string, List<int>>).ToFriendlyTypeName());
        // The chain runs from the type itself up to object.
        Assert.Equal(new[] { typeof(ArgumentNullException), typeof(ArgumentException), typeof(SystemException), typeof(Exception), typeof(object) },
            typeof(ArgumentNullException).EnumerateInheritance());
        // The nullable element type int? unwraps to int.
        Assert.Equal(typeof(int), TypeUtility.GetElementType(typeof(int?[])));
    }

    [Fact]
    public void AutoBuildsOnceUntilReset()
    {
        var built = 0;
        foreach (var mode in new[] { LazyThreadSafetyMode.None, LazyThreadSafetyMode.PublicationOnly, LazyThreadSafetyMode.ExecutionAndPublication })
        {
            // Each mode builds once for the first Value and once more after ResetValue, so three
            // modes make 6 builds.
            var auto = Auto.Create(() => $"value {++built}", mode);
            Assert.False(auto.HasValue);
            // The implicit conversion to string yields Value.
            Assert.Equal(auto.Value, (string)auto);
            auto.ResetValue();
            // After ResetValue, the next read runs the factory again, so the old text is gone.
            Assert.NotEqual(auto.Value, $"value {built - 1}");
        }
        Assert.Equal(6, built);
    }

    [Fact]
    public void ObjectHelpersPassOrReplaceValues()
    {
        // DefaultIf returns default(int), 0, when the predicate holds.
        Assert.Equal(0, 5.DefaultIf(o => o > 4));
        Assert.True(5.IsBetween(1, 5, inclusiveEnd: true));
        // The end is excluded unless inclusiveEnd is true.
        Assert.False(5.IsBetween(1, 5));
        // UpperBound caps 12 at 9.
        Assert.Equal(9, 12.UpperBound(9));

        // Init sets the shared instance from the factory, and Do runs a function against it.
        Static<List<int>>.Init(() => [42]);
        Assert.Equal(42, Static<List<int>>.Do(o => o[0]));
        // WithLock runs the function under a lock on a List<int> and returns its result; the list
        // is empty before, so Count is 1.
        Assert.Equal(1, AutoLocked<List<int>>.WithLock(o => { o.Add(1); return o.Count; }));
    }
}
