/*
 * Modulo mapped into 0 to mod-1: PositiveModulo(-7, 3) gives 2.
 */
namespace GalsaNia.Core.Util
{
    public static class MathUtil
    {
        public static int PositiveModulo(int x, int mod)
        {
            return (x%mod + mod)%mod;
        }
    }
}
