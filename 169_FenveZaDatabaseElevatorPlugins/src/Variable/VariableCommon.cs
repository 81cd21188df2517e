namespace FenveZa.Database.ElevatorPlugins.Variable
{
	public static class VariableCommon
	{
        /// <summary>
        /// Clamps the specified value between the maximum and minimum.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="max">The max.</param>
        /// <param name="min">The min.</param>
        public static void Clamp(ref decimal value, decimal max, decimal min)
        {
            // The maximum is tested first, so if max is below min, any value above max becomes max
            // and the min bound is never applied.
            if (value > max)
            {
                value = max;
            }
            else if (value < min)
            {
                value = min;
            }
        }
	}
}
