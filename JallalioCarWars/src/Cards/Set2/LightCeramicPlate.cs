/*
 * Declares a structure card by attributes alone, with no text and no GetRules override of its own.
 */
using System.Numerics;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Jallalio.CarWars.Cards.Set2;

[Name("Light / Ceramic Plate")]
[Card(CardType.Structure)]
[BuildPoint(1)]
[Durability(2)]
[NumberPerColor(4)]
[TechLevel(6)]
[TechCapability(TechCapabilities.AdvancedMaterials)]
public class LightCeramicPlate : Card
{

}
