/*
 * Checks JSON serialisation and named-value reads, XML namespace stripping, stream line
 * enumeration, temporary-file naming, and reading a file that another open handle is still writing
 * to.
 */
using System.Xml.Linq;

namespace Jallalio.CarWars.Tests.Library;

// JSON, XML, streams and files
public class IoTests
{
    public record Car(string Name, int Speed, int? Armor);

    [Fact]
    public void JsonRoundTripsAndReadsNamedValues()
    {
        var json = new Car("Nomad", 60, null).ToJson();
        // The null Armor is left out of the JSON, and the properties keep their declaration order.
        Assert.Equal("{\"Name\":\"Nomad\",\"Speed\":60}", json);
        Assert.Equal(new Car("Nomad", 60, null), json.FromJson<Car>());

        var token = "{\"car\":{\"speed\":60,\"name\":\"Nomad\"},\"tags\":[1,2]}".ToJToken();
        Assert.Equal(60, token.GetNamedObject("car").GetNamedNumber("speed"));
        Assert.Equal("Nomad", token.GetNamedObject("car").GetNamedStringOrNull("name"));
        Assert.Equal(2, token.GetNamedArray("tags").Count);
        // The OrNull variant returns null for a missing object, and the OrNaN variant returns NaN
        // for a missing number.
        Assert.Null(token.GetNamedObjectOrNull("truck"));
        Assert.True(double.IsNaN(token.GetNamedObject("car").GetNamedNumberOrNaN("armor")));
    }

    [Fact]
    public void XmlLosesItsNamespaces()
    {
        // Namespace declarations and namespaced attributes are dropped; plain attributes stay.
        Assert.Equal("<car a=\"1\"><name>Nomad</name></car>", "<car xmlns:x=\"urn:x\" a=\"1\" x:kind=\"van\"><name>Nomad</name></car>".CleanXml());
        var document = XDocument.Parse("<car xmlns=\"urn:c\"><name>Nomad</name></car>");
        // After RemoveNamespaces, an unqualified Element("name") finds the node that was in the
        // default namespace.
        document.RemoveNamespaces();
        Assert.Equal("Nomad", document.Root!.Element("name")!.Value);
    }

    [Fact]
    public void StreamsAndFiles()
    {
        var stream = new MemoryStream("one\ntwo\r\nthree"u8.ToArray());
        stream.Position = 3;
        // Reset rewinds the stream from position 3 to the start; lines split on both \n and \r\n.
        Assert.Equal(new[] { "one", "two", "three" }, stream.Reset().EnumerateLines());

        var file = FileUtility.CreateTempFile("tcwb", "car/1");
        try
        {
            Assert.Equal(".tcwb", Path.GetExtension(file));
            // The '/' in the name hint becomes '_' in the file name.
            Assert.StartsWith("car_1", Path.GetFileName(file));
            File.WriteAllBytes(file, [1, 2, 3]);
            // While this writer handle is open, ReadAllBytes still reads the file.
            using var open = new FileStream(file, FileMode.Open, FileAccess.Write, FileShare.ReadWrite);
            Assert.Equal(new byte[] { 1, 2, 3 }, FileUtility.ReadAllBytes(file));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
