/*
 * Declares a structure card by attributes alone, with durability 8, no text and no GetRules
 * override.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set3;

[Name("Super Heavy / Ceramic Plate")]
[Card(CardType.Structure)]
[BuildPoint(4)]
[Durability(8)]
[NumberPerColor(4)]
[TechLevel(6)]
[TechCapability(TechCapabilities.Large)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class SuperHeavyCeramicPlate : Card
{

}
