/*
 * Declares a structure card by attributes alone, with durability 4, no text and no GetRules
 * override.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set2;

[Name("Standard / Ceramic Plate")]
[Card(CardType.Structure)]
[BuildPoint(2)]
[Durability(4)]
[NumberPerColor(4)]
[TechLevel(6)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class StandardCeramicPlate : Card
{

}
