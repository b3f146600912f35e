/*
 * Describes the capabilities that equipment requires as bit flags, so several can be combined with
 * OR. Each single-bit member has a one-letter Key, a Name and a Display explanation.
 */
namespace Jallalio.CarWars.Cards;

/// <summary>
/// The enum is backed by short because the highest bit, AdvancedSoftware at 1 &lt;&lt; 8 = 256,
/// does not fit in a byte.
/// </summary>
[Flags]
public enum TechCapabilities : short
{
    [Key("L"), Name("Large"), Display("Requires large cranes, hoists, or lifts for repair or manufacturing.")]
    Large = 1 << 0,

    [Key("W"), Name("Welding"), Display("Requires welding capability.")]
    Welding = 1 << 1,

    /// <summary>
    /// WeldingLarge is 3 (Welding 2 | Large 1). It names a combination rather than adding a bit,
    /// and it has a Name but no Key or Display.
    /// </summary>
    [Name("Welding - Large")]
    WeldingLarge = Welding | Large,

    [Key("P"), Name("Precision Machining"), Display("Requires lathes or milling machines to precisely shape metal.")]
    PrecisionMachining = 1 << 2,

    [Key("M"), Name("Advanced Materials"), Display("Requires the ability to shape and machine composites, fiber optics, laser media, specific alloys, etc.")]
    AdvancedMaterials = 1 << 3,

    [Key("E"), Name("Electronics"), Display("Requires the ability to assemble circuit boards and other electronic components.")]
    Electronics = 1 << 4,

    [Key("H"), Name("High Power Density"), Display("Requires the ability to work with high energy batteries, wiring, and power systems.")]
    HighPowerDensity = 1 << 5,

    [Key("C"), Name("Exotic Chemistry"), Display("Requires the ability to formulate extremely specific and difficult chemical compounds.")]
    ExoticChemistry = 1 << 6,

    [Key("N"), Name("Nanotech"), Display("Requires the ability to create and manipulate microscopic self-assembling materials or active electronics.")]
    Nanotech = 1 << 7,

    [Key("S"), Name("Advanced Software"), Display("Requires the ability to create and deploy software involving advanced machine learning or related techniques.")]
    AdvancedSoftware = 1 << 8,
}
