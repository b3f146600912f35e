/*
 * Two kinds of statistic, ExactOutcome 0 and ExactIcon 1, each with a Display label.
 */
namespace Jallalio.CarWars;

public enum Stat
{
    [Display("Exact Outcome")]
    ExactOutcome,

    [Display("Exact Independent Icon")]
    ExactIcon,
}
