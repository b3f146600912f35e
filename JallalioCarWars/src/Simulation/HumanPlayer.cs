/*
 * A human player type that gets no out-of-control bonus token. Any sequence request sent to it
 * throws NotImplementedException.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Simulation;

public class HumanPlayer : Player
{
    public override string Type => "Human";

    public override bool OutOfControlBonusToken => false;

    public override SequenceResponse Process(SequenceRequest request)
    {
        throw new System.NotImplementedException();
    }
}
