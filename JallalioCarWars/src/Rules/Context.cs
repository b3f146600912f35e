/*
 * Both Write overloads have empty bodies, so every call discards its argument.
 */
namespace Jallalio.CarWars.Rules;
public class Context
{
    public void Write(string s) { }
    public void Write(IRule r) { }
}
