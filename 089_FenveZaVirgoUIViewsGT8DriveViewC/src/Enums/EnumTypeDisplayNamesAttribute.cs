using System;
using FenveZa.Common.Utils.General;
using JetBrains.Annotations;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums
{
    /// <summary>
    /// Represents an attribute which provides an resource file for an enumeration type. The names of the resource
    /// must match the names of the enumeration values (e.g. Axis_05 = "Axis 5").
    /// </summary>
    /// <remarks>
    /// Caution: If an <see cref="EnumMemberDisplayNameAttribute"/> is attached to the same enum then the
    /// resource name specified in <see cref="EnumMemberDisplayNameAttribute"/> will be used instead of the enum value as string.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
    public class EnumTypeDisplayNamesAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumTypeDisplayNamesAttribute"/> class.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        public EnumTypeDisplayNamesAttribute([NotNull] Type resourceType)
        {
            Requires.NotNull(resourceType, nameof(resourceType));

            // The same resource type serves all members, each looked up by its enum name.
            this.ResourceType = resourceType;
        }

        /// <summary>
        /// Gets the type of the compiled resource file containing the display name.
        /// </summary>
        public Type ResourceType { get; private set; }
    }
}
