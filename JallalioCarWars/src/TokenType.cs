/*
 * Ace 1 and Control 2 are separate bits, although the enum has no Flags attribute.
 */
namespace Jallalio.CarWars;

public enum TokenType
{
    Ace = 1 << 0,
    Control = 1 << 1,
}
