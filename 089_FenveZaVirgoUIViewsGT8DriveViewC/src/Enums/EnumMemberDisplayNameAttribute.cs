using System;
using FenveZa.Common.Utils.General;
using JetBrains.Annotations;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums
{
    /// <summary>
    /// Represents an attribute which provides an display name for an enumeration member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EnumMemberDisplayNameAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumMemberDisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <param name="resourceName">Name of the resource.</param>
        public EnumMemberDisplayNameAttribute([NotNull] Type resourceType, [NotNull] string resourceName)
        {
            // Both arguments are checked here, so a bad attribute fails when it is read by
            // reflection, not when a lookup runs.
            Requires.NotNull(resourceType, nameof(resourceType));
            Requires.NotNullOrEmpty(resourceName, nameof(resourceName));

            // ResourceName is looked up in ResourceType's resources; a missing entry leads to the
            // type attribute or to the raw name.
            this.ResourceType = resourceType;
            this.ResourceName = resourceName;
        }

        /// <summary>
        /// Gets the type of the compiled resource file containing the display name.
        /// </summary>
        public Type ResourceType { get; private set; }

        /// <summary>
        /// Gets the resource name for the display name.
        /// </summary>
        public string ResourceName { get; private set; }
    }
}
