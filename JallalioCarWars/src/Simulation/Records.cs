/*
 * Collects per-car statistics for one game. Plain counters are set by outside code, while most
 * attack, defense, collision and fire totals are summed from the per-side Side dictionary each
 * time they are read. The derived ratings and averages use float division, so an empty denominator
 * gives NaN or infinity rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Simulation;

public class Records
{
    public AttackEvent MaxNetDamageAttack { get; set; }
    public int CombatTurns { get; set; }
    public int GrossWeaponAttackDamage => this.Side.Sum(o => o.Value.GrossMountedWeaponAttackDamage);
    public int GrossSidearmAttackDamage { get; set; }
    public int GrossAttackDamage => GrossWeaponAttackDamage + GrossSidearmAttackDamage;
    public int InternalDamageCardsDrawn => this.Side.Sum(o => o.Value.InternalDamageCardDrawn.Sum(oo => oo.Value.DrawnCount));
    /// <summary>
    /// This looks up the type through GetOrAdd on each side's card dictionary rather than reading
    /// it directly.
    /// </summary>
    public int InternalDamageCardsDrawnByType(string type) => this.Side.Sum(o => o.Value.InternalDamageCardDrawn.GetOrAdd(type).DrawnCount);

    public int NetWeaponAttackDamage => Side.Sum(o => o.Value.NetMountedWeaponAttackDamage);
    public int NetSidearmAttackDamage { get; set; }
    public int NetAttackDamage => NetWeaponAttackDamage + NetSidearmAttackDamage;
    public TallyF NetAttackDamageTally { get; set; } = TallyF.Seed;

    public int WeaponAttacks => this.Side.Sum(o => o.Value.MountedWeaponAttacks);
    public int SidearmAttacks { get; set; }
    public int Attacks => WeaponAttacks + SidearmAttacks;
    public int WeaponMisses => this.Side.Sum(o => o.Value.MountedWeaponMisses);
    public int SidearmMisses { get; set; }
    public int Misses => WeaponMisses + SidearmMisses;
    /// <summary>
    /// Example: 12 gross damage plus 6 defended, over 4 attacks plus 2 defense attempts, gives 3.
    /// With no attacks and no defenses the result is NaN.
    /// </summary>
    public float CombatRating => (GrossAttackDamage + DefendedDamage) / (float)(Attacks + DefenseAttempts);

    public int DefendedDamage => (int)this.Side.Sum(o => o.Value.DefendedDamage.Sum);
    public float AvgDefendedDamage => this.Side.Sum(o => o.Value.DefendedDamage.Sum) / this.Side.Sum(o => o.Value.DefendedDamage.Count);
    public int DefenseAttempts => this.Side.Sum(o => o.Value.DefendedDamage.Count);

    /// <summary>
    /// This is the source for every summed total above and below, and a side with no entry adds
    /// nothing.
    /// </summary>
    public IDictionary<Sides, SideRecords> Side { get; } = new Dictionary<Sides, SideRecords>();
    public int Targeted => this.Side.Sum(o => o.Value.Targeted);
    public TallyF MinTargetDistance { get; set; } = TallyF.Seed;
    public TallyF MaxTargetDistance { get; set; } = TallyF.Seed;
    public TallyF AvgTargetDistance { get; set; } = TallyF.Seed;
    public TallyF AceTokenCount { get; set; } = TallyF.Seed;
    public TallyF ControlTokenCount { get; set; } = TallyF.Seed;
    public int CollisionDamage => Side.Sum(o => o.Value.CollisionDamage);
    public int Collisions => Side.Sum(o => o.Value.Collisions);
    public int SidesOnFire => this.Side.Sum(o => o.Value.SidesOnFire);
    public int FireBurns => this.Side.Sum(o => o.Value.FireBurns);

    public int MovementTurns { get; set; }
    public int Movements { get; set; }
    public int SpeedR { get; set; }
    public int Speed0 { get; set; }
    public int Speed1 { get; set; }
    public int Speed2 { get; set; }
    public int Speed3 { get; set; }
    public int Speed4 { get; set; }
    public int Speed5 { get; set; }
    public int ManeuverD0 { get; set; }
    public int ManeuverD1 { get; set; }
    public int ManeuverD2 { get; set; }
    public int ManeuverD3 { get; set; }
    public int ManeuverD4 { get; set; }
    public int CollisionsInitiated { get; set; }
    public int OutOfControl { get; set; }
    public int MaxSidesOnFire { get; set; }
    public int SpinOuts { get; set; }
    public int SpinOutSeverityD1 { get; set; }
    public int SpinOutSeverityD2 { get; set; }
    public int SpinOutSeverityD3 { get; set; }
    public int SpinOutSeverityD4 { get; set; }
    public int SpinOutCausedByD0 { get; set; }
    public int SpinOutCausedByD1 { get; set; }
    public int SpinOutCausedByD2 { get; set; }
    public int SpinOutCausedByD3 { get; set; }
    public int SpinOutCausedByD4 { get; set; }
    public int SpinOutCausedBySpeed1 { get; set; }
    public int SpinOutCausedBySpeed2 { get; set; }
    public int SpinOutCausedBySpeed3 { get; set; }
    public int SpinOutCausedBySpeed4 { get; set; }
    public int SpinOutCausedBySpeed5 { get; set; }
    public int Stuck { get; set; }
    /// <summary>
    /// SpeedR counts as 1 step and Speed0 adds nothing. Example: 1 reverse move, 3 moves at speed 2
    /// and 1 at speed 5 gives 1 + 6 + 5 = 12.
    /// </summary>
    public int DistanceTraveled => SpeedR + Speed1 + 2 * Speed2 + 3 * Speed3 + 4 * Speed4 + 5 * Speed5;
    /// <summary>
    /// When MovementTurns is 0, this is infinity, or NaN when no distance was traveled either.
    /// </summary>
    public float AverageSpeed => DistanceTraveled / (float)MovementTurns;
    public int Maneuvers => ManeuverD0 + ManeuverD1 + ManeuverD2 + ManeuverD3 + ManeuverD4;
    /// <summary>
    /// The +1 on each side keeps the denominator above zero. Example: 10 turns and 5 maneuvers with
    /// 3 collision damage and no spin-outs gives 16 / 4 = 4.
    /// </summary>
    public float MovementRating => (1 + MovementTurns + Maneuvers) / (float)(1 + CollisionDamage + SpinOuts);
    /// <summary>
    /// This is the weighted mean of severity levels 1 to 4. With no spin-outs and all severity
    /// counts at zero it is NaN.
    /// </summary>
    public float AverageSpinOutSeverity => (1f * SpinOutSeverityD1 + 2f * SpinOutSeverityD2 + 3f * SpinOutSeverityD3 + 4f * SpinOutSeverityD4) / SpinOuts;
}
