using NLog;
using FenveZa.Menus;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using FenveZa.DeviceSupport.Devices.Internal.Database;
using FenveZa.Parameters;
using FenveZa.Properties;
using System.ComponentModel;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Devices
{
    /// <summary>
    /// A menu on the device
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    /// <seealso cref="FenveZa.Menus.IMenu" />
    internal class CustomMenu : MenuBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomMenu"/> class.
        /// </summary>
        /// <param name="device">The associated device.</param>
        internal CustomMenu(Device device, IMenu fileMenu, IMenu existingMenu) : base(device)
        {
            // The base constructor may already have subscribed, so subscriptions are removed
            // before the dictionaries are rebuilt.
            Unsubscribe(); // Newly created Parameter objects subscribe, so unsubscribe first

            PropertiesDictionary.Clear(); // These read only dictionaries get reset when SLM files read after the instance has been created from scripts
            ParameterNamesDictionary.Clear();
            ParametersDictionary.Clear();
            GroupsList.Clear();

            Name = fileMenu.Name;
            Number = fileMenu.Number;
            Type = existingMenu.Type; // From the SMARTAPP and using the DefineMenuFile, could use XML file instead but they seem equivalent

            AddProperty(CreateStringProperty("Caption", true, fileMenu.Caption));
            // An empty or blank keypad text falls back to the caption.
            AddProperty(CreateStringProperty("Keypad", true, string.IsNullOrWhiteSpace(fileMenu.Keypad) ? fileMenu.Caption : fileMenu.Keypad));
            AddProperty(CreateStringProperty("ToolTip", false, fileMenu.Caption));

            CRC = fileMenu.CRC;
            Version = fileMenu.Version;
            // From original menu - may change strings menu to have this property
            string[] menuIdentifier = existingMenu.Identifier.Split('.');
            // An identifier such as "A.B" keeps only "B"; with any other number of parts the first
            // part is used.
            if (menuIdentifier.Length == 2)
            {
                Identifier = menuIdentifier[1];
            }
            else
            {
                Identifier = menuIdentifier[0];
            }
            SlotNumber = existingMenu.SlotNumber;

            // Replace menus and parameters with ones from the strings menu if present
            if (existingMenu.Parameter(0) is Parameter firstParameter)
            {
                if (firstParameter.DatabaseParameter != null)
                {
                    AddParameter(new Parameter(this, firstParameter.DatabaseParameter));
                }
            }

            // Parameters without a name are skipped because the name is a dictionary key.
            AddCustomMenuParameters(fileMenu.Parameters.Where(p => p.Number != 0 && !string.IsNullOrEmpty(p.Name)));
        }

        private void AddCustomMenuParameters(IEnumerable<IParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                AddParameter(new CustomMenuParameter(this, parameter));
            }
        }

        private void AddParameter(IParameter parameter)
        {
            // Both dictionaries throw on a duplicate number or name, so file parameters must be
            // unique.
            ParameterNamesDictionary.Add(parameter.Number, parameter.Name);
            ParametersDictionary.Add(parameter.Name, parameter);
        }

        private void AddProperty(IProperty property)
        {
            PropertiesDictionary.Add(property.Name, property);
            property.PropertyChanged += RaisePropertyChanged;
        }

        /// <summary>
        /// Gets parameter with the specified name.
        /// </summary>
        /// <param name="parameterName">The name of the parameter.</param>
        /// <param name="create">if set to <see langword="true" /> create the parameter if it does not exist.</param>
        /// <returns>The parameter value if exists, otherwise null</returns>
        protected override IParameter Parameter(string parameterName, bool create)
        {
            // The create flag is ignored; an unknown name logs a warning and returns null.
            if (!ParametersDictionary.TryGetValue(parameterName, out var parameter))
            {
                Log.Warn("Parameter name " + parameterName + " not recognised");
            }

            return parameter;
        }

        private IProperty CreateStringProperty(string name, bool overridable, string value)
        {
            var databaseProperty = DatabaseProperty.GetProperty(name, PropertyType.PString, value, overridable);

            return StringProperty.GetProperty(databaseProperty);
        }

        /// <summary>
        /// Gets a value indicating whether this menu is from a custom application stored on the device.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance is custom menu; otherwise, <see langword="false" />.
        /// </value>
        public override bool IsCustomisable => true;

        /// <summary>
        /// Gets a value indicating whether this menu is custom.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance is user customised; otherwise, <see langword="false" />.
        /// </value>
        public override bool IsUserCustomised => true;
    }
}
