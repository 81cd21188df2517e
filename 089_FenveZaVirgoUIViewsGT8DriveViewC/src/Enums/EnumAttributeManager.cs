using System;
using System.Linq;
using JetBrains.Annotations;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums
{
    /// <summary>
    /// This class provides methods for a return of a custom attribute that are attached to
    /// an enum member. This class can only handle enums.
    /// </summary>
    /// <typeparam name="TEnum">Type of the adheared enum (must be enum)</typeparam>
    internal static class EnumAttributeManager<TEnum> where TEnum : struct, IConvertible
    {
        /// <summary>
        /// Initializes the <see cref="EnumAttributeManager&lt;TEnum&gt;"/> class.
        /// </summary>
        static EnumAttributeManager()
        {
            // We cannot use compiled Search conditions with
            // an enum, it must be generic. Therefore must ensure that
            // TEnum is actually an enum.
            EnumTypeManager.ValidateEnumType<TEnum>();
        }
        
        /// <summary>
        /// Retrieves an attribute of type TAttribute applied to the enum field <paramref name="enumValue"/>
        /// returns null if the attribute was not found.
        /// </summary>
        /// <typeparam name="TAttribute">Type of attribute that is search for.</typeparam>
        /// <param name="enumValue">Value of the instance from the enum.</param>
        /// <returns>Returns an instance of type TAttribute if the enum field has got an attribute of type TAttribute otherwise nothing.</returns>
        [CanBeNull]
        public static TAttribute GetAttribute<TAttribute>(TEnum enumValue) where TAttribute : Attribute
        {
            // Each enum is defined (by the main compiler) as a public class
            // So the link from the enum value to the attributes can be done
            // using our old friend reflection

            return typeof(TEnum).GetField(enumValue.ToString())?.GetCustomAttributes(typeof(TAttribute), false).FirstOrDefault() as TAttribute;
        }

        /// <summary>
        /// Retrieves an attribute of type TAttribute applied to the enum type, returns null if the attribute isn't found. 
        /// </summary>
        /// <typeparam name="TAttribute">Type of attribute that is search for.</typeparam>
        /// <returns>Returns an instance of type TAttribute if the enum type has got an attribute of type TAttribute otherwise nothing.</returns>
        [CanBeNull]
        public static TAttribute GetAttribute<TAttribute>() where TAttribute : Attribute
        {
            // Only attributes declared directly on the enum type are searched; inherited ones are
            // not included.
            return typeof(TEnum).GetCustomAttributes(typeof(TAttribute), false).FirstOrDefault() as TAttribute;
        }
    }
}
