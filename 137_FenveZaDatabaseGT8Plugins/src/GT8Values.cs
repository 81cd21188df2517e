namespace FenveZa.Database.GT8Plugins
{
    /// <summary>
    /// Slot option identifiers are valid from 101 to 999 inclusive.
    /// </summary>
    public static class GT8Values
    {
        // Feedback Options->Port Options->enumSlotOption parameters

        /// <summary>
        /// defines the minimum Slot Option Identifier, Values and Text
        /// </summary>
        public static int MinimumOptionIndentifier = 101;

        /// <summary>
        /// defines the maximum Slot Option Identifier, Values and Text
        /// </summary>
        public static int MaximumOptionIndentifier = 999;
    }
}
