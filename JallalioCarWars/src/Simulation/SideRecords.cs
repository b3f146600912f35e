
namespace Jallalio.CarWars.Simulation;

public class SideRecords
{
    /// <summary>
    /// Represents the sum of damage dealt by all weapons before factoring in speed differing factors.
    /// </summary>
    public int GrossMountedWeaponAttackDamage { get; set; } = 0;

    /// <summary>
    /// Represents the sum of damage dealt by all weapons after factoring in speed differing factors.
    /// </summary>
    public int NetMountedWeaponAttackDamage { get; set; } = 0;

    /// <summary>
    /// Represents the count of weapons attacks having dealt 1 point or more of damage.
    /// </summary>
    public int MountedWeaponAttacks { get; set; } = 0;

    /// <summary>
    /// Represents the count of armor points that was consumed trying to defend from damages dealt from weapons.
    /// </summary>
    public TallyF DefendedDamage { get; set; } = TallyF.Seed;

    /// <summary>
    /// Represents the count of weapons attacks resulting in 0 point damage because defended armor absorbed them all.
    /// </summary>
    public int MountedWeaponMisses { get; set; } = 0;

    /// <summary>
    /// Represents the sum of damage the player's vehicle suffered from collisions.
    /// </summary>
    public int CollisionDamage { get; set; } = 0;

    /// <summary>
    /// Represents the count of collisions the player's vehicle had.
    /// </summary>
    public int Collisions { get; set; } = 0;

    /// <summary>
    /// Count of this side's fire occurrences; fire burns are tracked separately below.
    /// </summary>
    public int SidesOnFire { get; set; } = 0;

    public int FireBurns { get; set; } = 0;

    /// <summary>
    /// Targetable and Targeted are counters that start at zero and are raised by callers.
    /// </summary>
    public int Targetable { get; set; } = 0;
    public int Targeted { get; set; } = 0;

    /// <summary>
    /// Keyed by card name; a missing key means the card was never drawn for this side.
    /// </summary>
    public IDictionary<string, InternalDamageCardRecords> InternalDamageCardDrawn { get; } =
        new Dictionary<string, InternalDamageCardRecords>();
    /// <summary>
    /// Get-only and created once, so callers update this instance instead of replacing it.
    /// </summary>
    public DurabilityLoss DurabilityLoss { get; } = new();
}
