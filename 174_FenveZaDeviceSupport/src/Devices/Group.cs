/*
 * Wraps a stored database group as an IGroup by building one property object per stored property
 * at construction and serving them by name. Caption, ToolTip and Help read well-known entries from
 * that dictionary and fall back to an empty string when the entry is absent or of another kind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Common.Devices;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Devices
{
    internal class Group : IGroup
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private IDictionary<string, IProperty> PropertiesDictionary { get; }

        private DatabaseGroup DatabaseGroup { get; }

        internal Group(DatabaseGroup group, Device device)
        {
            this.DatabaseGroup = group;
            // Add throws if two stored properties produce the same name.
            this.PropertiesDictionary = new Dictionary<string, IProperty>(group.Properties.Count);
            foreach (var prop in group.Properties)
            {
                IProperty property;
                // Types not listed here get no entry, so Properties can hold fewer items than the
                // stored group.
                switch (prop.Type)
                {
                    case PropertyType.String:
                        property = StringProperty.GetProperty(prop);
                        this.PropertiesDictionary.Add(property.Name, property);
                        break;

                    case PropertyType.Blob:
                        // Blob entries become translatable strings, which, like files, need the
                        // device.
                        property = TranslatableStringProperty.GetProperty(prop, device);
                        this.PropertiesDictionary.Add(property.Name, property);
                        break;

                    case PropertyType.File:
                        property = FileProperty.GetProperty(prop, device);
                        this.PropertiesDictionary.Add(property.Name, property);
                        break;

                    case PropertyType.Number:
                    case PropertyType.Bool:
                        // Number and Bool share one constant wrapper, with both extra arguments
                        // passed as null.
                        property = ConstantValueProperty.GetProperty(prop, null, null);
                        this.PropertiesDictionary.Add(property.Name, property);
                        break;
                }
            }
        }

        public IProperty Property(string name)
        {
            if (this.PropertiesDictionary.TryGetValue(name, out var prop))
            {
                return prop;
            }

            // An unknown name yields null rather than throwing.
            return default;
        }

        public IEnumerable<IProperty> Properties => this.PropertiesDictionary.Values;

        public string Name => this.DatabaseGroup.Name;

        public string Caption => Property(nameof(this.Caption)) is IStringProperty caption ? caption.Value : string.Empty;

        public string ToolTip => Property(nameof(this.ToolTip)) is IStringProperty toolTip ? toolTip.Value : string.Empty;

        /// <summary>
        /// Help must be a file property, so a string-typed Help entry gives an empty result.
        /// </summary>
        public string Help => Property(nameof(this.Help)) is IFileProperty help ? help.Value : string.Empty;
    }
}
