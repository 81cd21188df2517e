namespace RENLEZA.Aoi.ExtensionMethods
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Enum extension methods.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Checks if the given enum value has any of the flags enabled.
        /// </summary>
        /// <param name="value">The value being checked for flags.</param>
        /// <param name="flag">The flag being queried.</param>
        /// <returns>True if any of the flags were valid, false otherwise.</returns>
        public static bool HasAny(this Enum value, Enum flag)
        {
            var longValue = Convert.ToInt64(value);
            var longFlag = Convert.ToInt64(flag);

            // A zero flag always gives false.
            return (longValue & longFlag) != 0;
        }

        /// <summary>
        /// Extension method to determine if the current enum instance is a power of 2.
        /// </summary>
        /// <remarks>
        /// http://stackoverflow.com/questions/30752956/checking-whether-an-enumeration-item-is-power-of-two.
        /// Please note this will work for most of the primitive data types.
        /// </remarks>
        /// <param name="value">The value being checked.</param>
        /// <returns>True if it is a power of 2, false otherwise.</returns>
        public static bool IsSingleValue(this Enum value)
        {
            var val = Convert.ToInt64(value);

            // Subtracting one clears the lowest set bit, so the AND is zero only when a single bit
            // is set. For example, 8 & 7 = 0 but 6 & 5 = 4. Zero is excluded explicitly.
            return val != 0 && (val & (val - 1)) == 0;
        }

        /// <summary>
        /// Extension mehtod to pull a description off an enum value.
        /// </summary>
        /// <param name="enumVal">The enum type instance to get the description string from.</param>
        /// <returns>The description as a string.</returns>
        public static string GetDescription(this Enum enumVal)
        {
            var attribute = GetAttributeOfType<DescriptionAttribute>(enumVal);
            // An enum value without a Description attribute gives null.
            return attribute?.Description;
        }

        /// <summary>
        /// Extension method to get an attribute of a given type from a type of enum.
        /// </summary>
        /// <param name="enumVal">The enum value.</param>
        /// <typeparam name="T">The type of attribute to search for.</typeparam>
        /// <returns>The first attribute of that type, or null if it wasn't found.</returns>
        public static T GetAttributeOfType<T>(this Enum enumVal)
            where T : Attribute
        {
            // Needs a single named member. A flags combination or an undefined number formats as
            // no member name, so GetMember returns nothing and the indexing throws.
            var customAttributes = enumVal.GetType().GetMember(enumVal.ToString())[0].GetCustomAttributes(typeof(T), false);
            return customAttributes.Any() ? (T)customAttributes[0] : default;
        }
    }
}
