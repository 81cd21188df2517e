/*
 * Builds one menu of a database device from the device's menu map entry and the database menu
 * record, then hands out its parameters on demand. The constructor copies identity fields, wraps
 * each database property by its type, records parameter numbers with their names, and links groups
 * the device already knows. Parameter lookups go through a locked dictionary and create a
 * parameter from the database only when asked to and only for names this menu lists. Disposing
 * calls Unsubscribe before the base cleanup.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Properties;

namespace FenveZa.DeviceSupport.Devices
{
    /// <summary>
    /// A menu of a database device: its number, type and slot come from the device's menu map,
    /// its texts, groups and parameter list from the database menu. Parameters are created from
    /// the database when first asked for.
    /// </summary>
    internal class Menu : MenuBase
    {
        internal Menu(Device device, DatabaseMenu databaseMenu, DatabaseMenuNumber mapping)
            : base(device)
        {
            DatabaseMenu = databaseMenu;
            Name = databaseMenu.Name;
            Number = mapping.Number;
            Type = (MenuSubType)mapping.Type;
            SlotNumber = mapping.Slot;
            Identifier = mapping.Id;

            foreach (var databaseProperty in databaseMenu.Properties)
            {
                IProperty property;
                switch (databaseProperty.Type)
                {
                    case PropertyType.String:
                        property = StringProperty.GetProperty(databaseProperty);
                        break;
                    case PropertyType.TranslatableString:
                        property = TranslatableStringProperty.GetProperty(databaseProperty, device);
                        // Only conditioned properties are tied to the device's configuration
                        // events, so a configuration change makes them raise PropertyChanged.
                        if (databaseProperty.Conditions.Count > 0)
                        {
                            device.ConfigurationPropertyChanged += ((TranslatableStringProperty)property).RaisePropertyChanged;
                        }
                        break;
                    case PropertyType.File:
                        property = FileProperty.GetProperty(databaseProperty, device);
                        if (databaseProperty.Conditions.Count > 0)
                        {
                            device.ConfigurationPropertyChanged += ((FileProperty)property).RaisePropertyChanged;
                        }
                        break;
                    default:
                        property = ConstantValueProperty.GetProperty(databaseProperty, device, null);
                        break;
                }

                // When two database properties share a name, the first is kept; later ones are
                // neither stored nor subscribed.
                if (!PropertiesDictionary.ContainsKey(property.Name))
                {
                    PropertiesDictionary.Add(property.Name, property);
                    // Forwards each kept property's change notification as a change of this menu.
                    property.PropertyChanged += RaisePropertyChanged;
                }
            }

            foreach (var stub in databaseMenu.Parameters)
            {
                // When a parameter number repeats, the first name stays.
                if (!ParameterNamesDictionary.ContainsKey(stub.Number))
                {
                    ParameterNamesDictionary.Add(stub.Number, stub.Name);
                }
            }

            foreach (var databaseGroup in databaseMenu.Groups)
            {
                // Groups the device cannot resolve are skipped; the rest keep the database order.
                var group = device.Group(databaseGroup.Name);
                if (group != null)
                {
                    GroupsList.Add(group);
                }
            }
        }

        internal DatabaseMenu DatabaseMenu { get; }

        /// <summary>
        /// Menus with a "Customisable" property set may be replaced by a menu from a file.
        /// </summary>
        public override bool IsCustomisable => Property("Customisable") is IConstantValueProperty customisable && customisable.Value.AsBool;

        /// <summary>
        /// Menus built from the database are never user-customised.
        /// </summary>
        public override bool IsUserCustomised => false;

        /// <summary>
        /// The parameter of this menu with the name; made from the database on first use when
        /// create is set.
        /// </summary>
        protected override IParameter Parameter(string parameterName, bool create)
        {
            if (parameterName == null)
            {
                return null;
            }

            // The lock keeps two callers from both creating a parameter and calling Add twice with
            // the same name, which would throw.
            lock (ParametersDictionary)
            {
                if (ParametersDictionary.TryGetValue(parameterName, out var parameter))
                {
                    return parameter;
                }

                // Without create, only parameters made earlier are returned; names not in this
                // menu's parameter list are never looked up.
                if (!create || !ParameterNamesDictionary.Values.Contains(parameterName))
                {
                    return null;
                }

                // If the database has no match, nothing is cached, so a later call queries the
                // database again.
                var databaseParameter = Internal.Database.Database.GetParameter(Device.Classifier, Name, parameterName);
                if (databaseParameter == null)
                {
                    return null;
                }

                parameter = new Parameter(this, databaseParameter);
                ParametersDictionary.Add(parameterName, parameter);
                return parameter;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribe runs only on an explicit dispose, not from a finalizer path.
                Unsubscribe();
            }

            base.Dispose(disposing);
        }
    }
}
