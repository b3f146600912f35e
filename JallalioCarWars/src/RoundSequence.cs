/*
 * Numbers the steps of a round from 1 to 13. It adds Setup and Anytime to the phases in
 * SequenceOfPlay, and it splits Movement and Combat into separate steps.
 */
namespace Jallalio.CarWars;

public enum RoundSequence
{
    /// <summary>
    /// Names shared with SequenceOfPlay take other values here: StartOfRound is 3 here but 0 there,
    /// so casting between the two enums does not map one step to the same step.
    /// </summary>
    [Name("Setup")]
    Setup = 1,
    [Name("Anytime")]
    Anytime = 2,
    [Name("Start of Round")]
    StartOfRound = 3,
    [Name("Check Speed")]
    CheckSpeed = 4,
    [Name("Take Control")]
    TakeControl = 5,
    [Name("Manage Fires")]
    ManageFires = 6,
    [Name("Movement (Adjust Speed)")]
    MovementAdjustSpeed = 7,
    [Name("Movement (Drive)")]
    MovementDrive = 8,
    [Name("Combat")]
    Combat = 9,
    [Name("Combat (Attack)")]
    CombatAttack = 10,
    [Name("Combat (Defense)")]
    CombatDefense = 11,
    [Name("Taking Damage")]
    TakingDamage = 12,
    [Name("End of Round")]
    EndOfRound = 13,
}
