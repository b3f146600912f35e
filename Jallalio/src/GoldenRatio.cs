/*
 * Golden ratio constants in double and float precision, and a map from a number to the fractional
 * part of its product with Phi.
 */
namespace Jallalio;

public static class GoldenRatio
{
	public const double Phi = 1.618033988749895;

	public const float PhiF = 1.618034f;
	public const double A = 0.6180339887498949; // Phi - 1.0
	public const double B = 0.38196601125010515; // 2.0 - Phi
	public const float AF = 0.618034f;
	public const float BF = 0.38196602f;
	public const float HalfAF = 0.309017f;
	public const float HalfBF = 0.19098301f;
	public const float SquaredAF = 0.38196602f;
	public const float SquaredBF = 0.14589804f;
	public const float APlusHalfBF = 0.809017f;

	/// <summary>
	/// Keeps only the fractional part, so 1 gives 0.618… and 2 gives 3.236… − 3 = 0.236…; Floor
	/// keeps negative inputs in [0, 1) too.
	/// </summary>
	public static double ToGoldenRatio(this double @this) =>
		(@this * Phi) - Math.Floor(@this * Phi);

	public static double ToGoldenRatio(this int @this) =>
		ToGoldenRatio((double)@this);
}
