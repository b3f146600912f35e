/*
 * Contract for stepping drawn frames by a delay factor, which defaults to 1, and for saving to a
 * path.
 */
namespace Jallalio
{
	public interface IDrawFrameStepper
	{
		void Next(float delayFactor = 1);
		void Save(string path);
	}
}
