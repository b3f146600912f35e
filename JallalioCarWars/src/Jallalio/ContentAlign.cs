/*
 * Horizontal content alignment, with Left as the default value 0.
 */
namespace Jallalio
{
	public enum ContentAlign
	{
		Left = 0,
		Center = 1,
		Right = 2,
	}
}
