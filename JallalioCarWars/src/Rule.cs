/*
 * Declares an empty Rule class with no members or behavior.
 */
namespace Jallalio.CarWars;

public class Rule
{
}
