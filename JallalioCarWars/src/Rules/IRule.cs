/*
 * A rule can both render itself and resolve asynchronously against a Context, which yields a
 * RuleResult.
 */
using System.Threading.Tasks;
namespace Jallalio.CarWars.Rules;

public interface IRule : IRenderable
{
    Task<RuleResult> Resolve(Context c);
}
