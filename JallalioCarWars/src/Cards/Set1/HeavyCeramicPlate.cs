/*
 * Structure card with attributes only and no Text, so nothing here overrides the base Card rules.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards.Set1
{
    [Name("Heavy / Ceramic Plate"), Card(CardType.Structure), BuildPoint(3), Durability(6), NumberPerColor(4), TechLevel(6), TechCapability(TechCapabilities.Large), TechCapability(TechCapabilities.AdvancedMaterials)]
    public class HeavyCeramicPlate : Card
    {
    }
}
