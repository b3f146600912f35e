/*
 * Lets a type render itself when given a Context argument.
 */
namespace Jallalio.CarWars.Rules;

public interface IRenderable
{
    void Render(Context c);
}
