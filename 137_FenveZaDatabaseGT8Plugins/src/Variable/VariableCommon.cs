/*
 * Provides the shared in-place clamp used by the variable range calculations.
 */
namespace FenveZa.Database.GT8Plugins.Variable
{
    public static class VariableCommon
    {
        /// <summary>
        /// Takes the upper bound before the lower, even for negative ranges: Clamp(ref v, 0, -599)
        /// turns -700 into -599 and 5 into 0.
        /// </summary>
        public static void Clamp(ref decimal value, decimal max, decimal min)
        {
            if (value > max)
            {
                value = max;
                return;
            }

            if (value < min)
            {
                value = min;
                return;
            }
        }
    }
}
