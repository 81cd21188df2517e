/*
 * Wraps a database group as its name plus the text properties kept by Mnemonic.TextProperties,
 * looked up by property name. Caption, ToolTip and Help read named properties and fall back to the
 * name or to an empty string when the property is missing or of another kind.
 */
using System.Collections.Generic;
using FenveZa.Common.Devices;
using FenveZa.Properties;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A named group of menus and parameters, with its caption.
    /// </summary>
    internal class Group : IGroup, IPropertyAccessor
    {
        private readonly IDictionary<string, IProperty> _properties;

        internal Group(FenveZa.DatabaseServices.Group group, Device device)
        {
            Name = group.Name;
            // Properties of any other type are dropped here, so Property returns null for them.
            _properties = Mnemonic.TextProperties(group.Properties, device);
        }

        public string Name { get; private set; }

        /// <summary>
        /// The caption, or the name when the group has none.
        /// </summary>
        public string Caption
        {
            get
            {
                var caption = Property("Caption") as IStringProperty;
                return caption == null || string.IsNullOrEmpty(caption.Value) ? Name : caption.Value;
            }
        }

        public IEnumerable<IProperty> Properties
        {
            get { return _properties.Values; }
        }

        public IProperty Property(string name)
        {
            IProperty property;
            // Returns null for an unknown name rather than throwing; the default string comparer
            // makes the lookup case-sensitive.
            return _properties.TryGetValue(name, out property) ? property : null;
        }

        public override string ToString()
        {
            return Caption;
        }

        /// <summary>
        /// A missing ToolTip, or one that is not an IStringProperty, yields an empty string.
        /// </summary>
        public string ToolTip => Property(nameof(ToolTip)) is IStringProperty toolTip ? toolTip.Value : string.Empty;

        /// <summary>
        /// Help must be a file property, so its value is the resolved path, with any override or
        /// condition applied.
        /// </summary>
        public string Help => Property(nameof(Help)) is IFileProperty help ? help.Value : string.Empty;
    }
}
