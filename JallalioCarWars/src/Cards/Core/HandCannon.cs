/*
 * Hand cannon sidearm card at zero crew points, limited to side-arc fire. Its caveat says every
 * player starts with it equipped.
 */
namespace Jallalio.CarWars.Cards.Core;

[Name("Hand Cannon"), Card(CardType.Sidearm), CrewPoint(0), Attack("3b"), Restriction(Restriction.SideArcFire), Caveat("*All players start the game with this equipped."), TechLevel(5)]
public class HandCannon : WeaponCard {}
