/*
 * Lists card types 1 to 8 as bytes; every member except Crew (5) carries a Color attribute.
 */
namespace Jallalio.CarWars.Cards;

public enum CardType : byte
{
    [Color("#964F4C")]
    Weapon = 1,
    [Color("#5C7866")]
    Accessory,
    [Color("#C17C21")]
    Upgrade,
    [Color("#7C7774")]
    Structure,
    Crew,
    [Color("#7251A1")]
    Gear,
    [Color("#aba000")]
    Sidearm,
    [Color("#696969")]
    Skill,
}
