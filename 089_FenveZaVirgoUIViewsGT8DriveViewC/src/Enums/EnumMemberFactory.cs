using System;
using System.Linq;
using System.Resources;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums
{
    /// <summary>
    /// Represents a factory which creates members of the specified enum type.
    /// </summary>
    /// <typeparam name="TEnum">Type of the generic enum</typeparam>
    public class EnumMemberFactory<TEnum> where TEnum : struct, IConvertible, IComparable
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public EnumMemberFactory()
        {
            EnumTypeManager.ValidateEnumType<TEnum>();
        }

        /// <summary>
        /// Creates an enum member from the specified enum value. This method checks
        /// the attributes of the enum member to determine the name and visibility.
        /// </summary>
        /// <param name="enumValue">The enum value.</param>
        /// <returns>An enum object</returns>
        public EnumMember<TEnum> CreateEnumMember(TEnum enumValue)
        {
            // Check whether the enum member is hidden. If so
            // we don't want to create the enum member.
            bool isVisible = GetIsVisibleFromAttribute(enumValue);

            // Only visible enum members have a display name
            string displayName = GetDisplayName(enumValue, isVisible);

            // Create enum member
            return new EnumMember<TEnum>(enumValue, displayName, isVisible);
        }

        /// <summary>
        /// Creates enum members for all values of the enum.
        /// </summary>
        public EnumMemberCollection<TEnum> CreateEnumMembers()
        {
            // Enum.GetValues returns every defined value, hidden ones too; aliases with the same
            // number show up more than once.
            var enumValues = from val in Enum.GetValues(typeof(TEnum)).Cast<TEnum>() select val;
            return CreateEnumMembers(enumValues.ToArray());
        }

        /// <summary>
        /// Creates enum members for the specified enum values.
        /// </summary>
        public EnumMemberCollection<TEnum> CreateEnumMembers(TEnum[] enumValues)
        {
            var enumMembers = new EnumMemberCollection<TEnum>();

            foreach (TEnum enumValue in enumValues)
            {
                // check whether the enum member is hidden. If so
                // we don't want to create the enum member.
                EnumMember<TEnum> enumMember = this.CreateEnumMember(enumValue);
                // Hidden members are dropped, so the collection can be empty if every value is
                // hidden.
                if (enumMember.IsVisible)
                {
                    enumMembers.Add(enumMember);
                }
            }

            return enumMembers;
        }

        /// <summary>
        /// Gets the display name of the specified value.
        /// </summary>
        internal static string GetDisplayName(TEnum enumValue)
        {
            bool isVisible = GetIsVisibleFromAttribute(enumValue);
            return GetDisplayName(enumValue, isVisible);
        }

        /// <summary>
        /// Gets the display name of the specified value.
        /// </summary>
        internal static string GetDisplayName(TEnum enumValue, bool isVisible)
        {
            // Hidden values get an empty name, never null.
            if (!isVisible)
            {
                return string.Empty;
            }

            // Try to retrieve the display name from the enum value attribute
            string displayName = GetDisplayNameFromEnumValueAttribute(enumValue);
            if (displayName != null)
            {
                return displayName;
            }

            // Try to retrieve the display name from the enum type attribute
            displayName = GetDisplayNameFromEnumTypeAttribute(enumValue);
            if (displayName != null)
            {
                return displayName;
            }

            // Falls back to the enum's name, so the result is never null.
            return enumValue.ToString();
        }

        /// <summary>
        /// Gets whether the enum member is visible.
        /// </summary>
        private static bool GetIsVisibleFromAttribute(TEnum enumValue)
        {
            var attribute = EnumAttributeManager<TEnum>.GetAttribute<EnumMemberHiddenAttribute>(enumValue);
            return attribute == null;
        }

        /// <summary>
        /// Gets the display name from the attribute on the enum field.
        /// Returns null if there is no value available.
        /// </summary>
        private static string GetDisplayNameFromEnumValueAttribute(TEnum enumValue)
        {
            var attribute = EnumAttributeManager<TEnum>.GetAttribute<EnumMemberDisplayNameAttribute>(enumValue);
            return attribute != null ? GetDisplayNameFromResourceManager(attribute.ResourceType, attribute.ResourceName) : null;
        }

        /// <summary>
        /// Gets the display name from the attribute on the enum field.
        /// Returns null if there is no value available.
        /// </summary>
        private static string GetDisplayNameFromEnumTypeAttribute(TEnum enumValue)
        {
            var attribute = EnumAttributeManager<TEnum>.GetAttribute<EnumTypeDisplayNamesAttribute>();
            return attribute != null ? GetDisplayNameFromResourceManager(attribute.ResourceType, $"{enumValue}") : null;
        }

        /// <summary>
        /// Gets the display name from the compiled resource file.
        /// Returns null if there is no value available.
        /// </summary>
        private static string GetDisplayNameFromResourceManager(Type resourceType, string resourceName)
        {
            // A new ResourceManager is built on every lookup; nothing is cached.
            var resourceManager = new ResourceManager(resourceType);
            var displayName = resourceManager.GetString(resourceName);

            // A missing resource is logged and returns null, so the caller moves on to the next
            // source.
            if (displayName == null)
            {
                Logger.Warn($"Resource name {resourceName} not found in resource file {resourceType.FullName} for enum type {typeof(TEnum).FullName}");
            }

            return displayName;
        }
    }
}
