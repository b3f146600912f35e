using System.Numerics;

namespace Jallalio
{
    public static class MathUtility
    {
        /// <summary>
        /// Rounds up toward positive infinity before truncating, so -1.5 gives -1.
        /// </summary>
        public static int Ceiling(this float @this) => (int)MathF.Ceiling(@this);

        // Convert degrees to radians
        public static float ToRadians(this float @this) => 0.017453292F * @this;
        // Convert radians to degrees 
        public static float FromRadians(this float @this) => 57.295776F * @this;

        // Convert radians to normal vector 
        public static Vector2 ToNormalVectorFromRadians(this float @this) => new(MathF.Cos(@this), MathF.Sin(@this));

        // Normalize to the range -Pi..Pi, as returned by Atan2
        public static float NormalizeRadians(this float @this) => MathF.Atan2(MathF.Sin(@this), MathF.Cos(@this));
    }
}
