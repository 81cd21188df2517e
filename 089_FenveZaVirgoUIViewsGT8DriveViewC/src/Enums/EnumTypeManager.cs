using System;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums
{
    /// <summary>
    /// This class can be used for operations on any enum.
    /// </summary>
    public static class EnumTypeManager
    {
        #region Methods

        /// <summary>
        /// Validates the type of the enum.
        /// </summary>
        /// <typeparam name="TEnum">Type of the assumed enum.</typeparam>
        public static void ValidateEnumType<TEnum>()
        {
            // Generic constraints cannot require an enum here, so this check enforces it at
            // runtime with an ArgumentException.
            if (!typeof(TEnum).IsEnum)
            {
                throw new ArgumentException("TEnum must be an enum type");
            }
        }

        /// <summary>
        /// Gets the enum member display name. Either from a display name attribute or simply the name of the enum value itself.
        /// </summary>
        /// <typeparam name="TEnum">The enum type.</typeparam>
        /// <param name="enumValue">The enum value instance.</param>
        public static string GetEnumMemberDisplayName<TEnum>(TEnum enumValue) where TEnum : struct, IConvertible, IComparable
        {
            // Hidden members return an empty string.
            return EnumMemberFactory<TEnum>.GetDisplayName(enumValue);
        }
        #endregion

    }
}
