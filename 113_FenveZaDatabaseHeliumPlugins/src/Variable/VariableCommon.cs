namespace FenveZa.Database.HeliumPlugins.Variable
{
    /// <summary>
    /// Helper functions to perform common operations.
    /// </summary>
    public static class VariableCommon
    {
        /// <summary>
        /// Clamps a value to between max and min.
        /// </summary>
        public static void Clamp(ref decimal value, decimal max, decimal min)
        {
            // The max argument comes before min. A value outside the range is replaced by the
            // nearer bound.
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
