/*
 * Numbers the seven round phases from 0, so StartOfRound is the default value and EndOfRound, at
 * 6, is the last.
 */
namespace Jallalio.CarWars;

public enum SequenceOfPlay
{
    [Name("Start of Round")]
    StartOfRound = 0,
    [Name("Check Speed")]
    CheckSpeed = 1,
    [Name("Take Control")]
    TakeControl = 2,
    [Name("Manage Fires")]
    ManageFires = 3,
    [Name("Movement")]
    Movement = 4,
    [Name("Combat")]
    Combat = 5,
    [Name("End of Round")]
    EndOfRound = 6,
}
