using System;
using System.ComponentModel;
using System.Reflection;

namespace FenveZa.Common.Extensions
{
    /// <summary>
    /// Helpers for enum values: the [Description] text and the single-flag test.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The value's [Description] text, or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? value.ToString();
        }

        /// <summary>
        /// True when exactly one bit of the (flags) value is set.
        /// </summary>
        public static bool IsSingleFlag(this Enum value)
        {
            var bits = Convert.ToUInt64(value);
            return bits != 0 && (bits & (bits - 1)) == 0;
        }

        /// <summary>
        /// The value's first attribute of type T, or null when the value has none (or is no single named member).
        /// </summary>
        public static T GetAttributeOfType<T>(this Enum value) where T : Attribute
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<T>(false);
        }
    }
}
