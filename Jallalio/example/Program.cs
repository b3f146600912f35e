// The Jallalio library, one line per purpose: each calls the library and prints what came back.
using System.Xml.Linq;
using Jallalio;
using Jallalio.ComponentModel;
using Jallalio.Diagnostics;
using Jallalio.Input;

// collections and caching
var cache = new SmartCache<string, string>();
// SmartCache.GetOrAdd calls the factory to produce the value for a key, here "Interceptor" for
// "car", and the result is printed below.
var cached = cache.GetOrAdd("car", () => "Interceptor");
// UnorderedEquals compares [1,2,2] with [2,1,2], two arrays holding the same elements, including
// the repeated 2, in a different order.
Console.WriteLine($"collections: 2.To(5)=[{string.Join(",", 2.To(5))}] unordered [1,2,2]==[2,1,2]: {new[] { 1, 2, 2 }.UnorderedEquals(new[] { 2, 1, 2 })}, cache[car]={cached}");

// reflection, attributes and enums
Console.WriteLine($"reflection: {typeof(Dictionary<string, List<int>>).ToFriendlyTypeName()}, {Gear.Second.ToText()} shown as \"{Gear.Second.ToDisplayValue()}\", ordered [{string.Join(",", Enum<Gear>.OrderedValues)}]");

// text
var sorted = new[] { "car10", "car2", "car1" }.Order(NaturalStringComparer.OrdinalIgnoreCase);
// The query string holds a percent-encoded space in "road%20hog", so the printed name shows
// whether ParseQueryString decodes values.
var query = new Uri("https://example.invalid/cars?name=road%20hog&speed=60").ParseQueryString();
// The title, natural order, CRC and name results are all printed as the library returns them; the
// sorted input mixes "car10" with "car2" so natural ordering differs from plain ordinal ordering.
Console.WriteLine($"text: natural [{string.Join(",", sorted)}], \"{"hello road world".ToTitle()}\", query name={query["name"]}, crc8={"Jallalio".AsSpan().ToCrc8()}, name={Names.Get(0.5f)}");

// math, sequences and probability
var pairs = new[] { 'a', 'b', 'c' }.SampleSpace(2).Select(o => string.Concat(o));
// The two ranges [1,5] and [3,9] overlap from 3 to 5; Intersect is called twice only to print its
// Start and End.
Console.WriteLine($"math: fib [{string.Join(",", MathUtility.Fibonacci(6))}], 10 in chunks of 4: {10.BalancedChunkSize(4)}, [{string.Join(",", pairs)}], [1,5]^[3,9]=[{new Jallalio.Range<int>(1, 5).Intersect(new(3, 9)).Start},{new Jallalio.Range<int>(1, 5).Intersect(new(3, 9)).End}], next={Sequence.CreateInt32(41).Next()}");

// date and time
var when = new DateTime(2024, 3, 7, 10, 47, 0, DateTimeKind.Utc);
// The range runs from 10 November 2023 to 5 February 2025 and is printed as separate year, month
// and day parts.
var span = new DateTimeRange(new DateTime(2023, 11, 10), new DateTime(2025, 2, 5));
// FromShortIso8601 returns a nullable value, so the ?. prints nothing for the round trip if
// parsing the basic form fails.
Console.WriteLine($"date: {when.ToIso8601()} id={when.ToDateId()} floor15={when.Floor(TimeSpan.FromMinutes(15)):HH:mm} basic round trip={when.ToBasicIso8601().FromShortIso8601()?.ToBasicIso8601()}, {span.Years}y {span.Months}m {span.Days}d");

// async and concurrency primitives
var attempts = 0;
// The lambda throws IOException while ++attempts is below 3, that is on calls one and two, and
// returns "done" on call three; the printed attempt count shows how many calls Retry.Method made.
var retried = Retry.Method(() => ++attempts < 3 ? throw new IOException("busy") : "done");
// The rate string names two calls per 0.2 s window, so of the three waits below the third has to
// wait for the window; the check compares the elapsed time against 190 ms.
var limiter = RateLimiter.Parse("2/00:00:00.2");
var started = DateTime.UtcNow;
for (var i = 0; i < 3; i++)
    await limiter.WaitAsync();
// The event is set before it is awaited, so the await has nothing to wait for.
var reset = new AsyncManualResetEvent();
reset.Set();
await reset.WaitAsync();
var total = Locked.Create(new List<int>());
// Four tasks each add their number under the lock, so the printed sum is 1+2+3+4 = 10 in whatever
// order they run.
await Task.WhenAll(Enumerable.Range(1, 4).Select(n => Task.Run(() => total.WithLock(o => o.Add(n)))));
Console.WriteLine($"async: retry {retried} after {attempts} attempts, 3 calls at {limiter} waited out the window: {(DateTime.UtcNow - started).TotalMilliseconds >= 190}, event set, locked sum={total.WithLock(o => o.Sum())}");

// JSON, XML, streams and files
var json = new Car("Nomad", 60, null).ToJson();
var xml = "<car xmlns:x=\"urn:x\" x:kind=\"van\"><name>Nomad</name></car>".CleanXml();
// The temporary file is read back through a MemoryStream and then deleted; file still holds the
// path string, so the print can show its extension afterwards.
var file = FileUtility.CreateTempFile("txt", "example");
File.WriteAllText(file, "first\nsecond");
var lines = new MemoryStream(FileUtility.ReadAllBytes(file)).EnumerateLines().ToArray();
File.Delete(file);
Console.WriteLine($"json/xml/files: {json} -> {json.FromJson<Car>()}, {xml}, {Path.GetExtension(file)} file lines [{string.Join(",", lines)}]");

// diagnostics, logging and console
var elapsed = TimeSpan.Zero;
// The callback stores the measured time in elapsed when the using block ends, after the 5 ms
// sleep.
using (new DiagnosticsTimer(o => elapsed = o))
    Thread.Sleep(5);
// SetErrorCode returns the exception it was given, so one expression creates it, sets code 42 and
// keeps the outer exception with its inner IOException.
var error = new InvalidOperationException("", new IOException("disk")).SetErrorCode(42);
// The inspector output is made single-line by replacing newlines with spaces and removing tabs.
Console.WriteLine($"diagnostics: timer >= 5 ms {elapsed.TotalMilliseconds >= 5}, \"{error.GetSimpleMessage()}\" code {error.GetErrorCode()} inner {error.InnerExceptions().Count()}, {Inspector.ToString(new[] { 1, 2 }).Replace(Environment.NewLine, " ").Replace("\t", "")}, text on Blue: {ConsoleColor.Blue.ToTextForegroundColor()}, complement {ConsoleColor.Blue.ToComplementary()}");

// commands and property-change objects
var presses = 0;
// ExecuteAsync runs the action once, so presses reads 1 when printed.
var command = Command.Create(() => presses++);
await command.ExecuteAsync();
var property = new P<int>();
var changed = new List<string?>();
property.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
property.Value = 5;
// The same value 5 is assigned a second time; the printed list of property names shows whether
// P<int> raises PropertyChanged for an unchanged value.
property.Value = 5;
var response = new Response<int> { Data = property.Value, Message = "ok" };
Console.WriteLine($"commands: pressed {presses}, can execute {command.CanExecute(null)}, changes [{string.Join(",", changed)}], response {response.Data} {response.Message}");

/// <summary>
/// Armor is nullable and is passed null above, so the JSON round trip also covers a null member.
/// </summary>
record Car(string Name, int Speed, int? Armor);

/// <summary>
/// The Order values (3, 1, 2) run in a different order from the numeric values (1, 2, 3), so the
/// ordered list printed above differs from declaration order.
/// </summary>
enum Gear
{
    [Order(3)] First = 1,
    [Display("2nd"), Order(1)] Second = 2,
    [Order(2)] Third = 3,
}
