namespace FenveZa.Setup.Utilities
{
    using System;

    /// <summary>
    /// Provides methods to help work with enum types.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Parses a string to an enum type, returning a default value if the
        /// parse fails.
        /// </summary>
        /// <typeparam name="T">The enum type to convert to.</typeparam>
        /// <param name="S">The string to convert.</param>
        /// <param name="Default">The value to be returned if conversion fails.</param>
        /// <returns>The enum value of the specified string, or the specified default value.</returns>
        public static T ToEnum<T>(string S, T Default) where T : struct
        {
            // Parsing ignores case. A numeric string such as "7" parses even when no member has
            // that value.
            return Enum.TryParse(S, true, out T value) ? value : Default;
        }
    }
}
