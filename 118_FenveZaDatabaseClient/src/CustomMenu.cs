/*
 * Builds a user-customised menu whose name, number, text, CRC, version and parameters come from a
 * file menu, while its type, slot, identifier and parameter 0 come from the existing device menu.
 * The constructor empties the inherited property, parameter and group collections, then fills them
 * through AddProperty and AddParameter. Parameter lookups by name use only the dictionary filled
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Properties;
using FenveZa.DatabaseServices;

namespace FenveZa.DatabaseClient
{
    internal class CustomMenu : MenuBase
    {
        internal CustomMenu(Device device, IMenu fileMenu, IMenu existingMenu) : base(device)
        {
            // Clearing after the base constructor leaves the menu holding only the entries this
            // constructor adds.
            Unsubscribe();
            PropertiesDictionary.Clear();
            ParameterNamesDictionary.Clear();
            ParametersDictionary.Clear();
            GroupsList.Clear();
            
            Name = fileMenu.Name;
            Number = fileMenu.Number;
            Type = existingMenu.Type;

            // properties
            AddProperty(CreateStringProperty("Caption", true, fileMenu.Caption));
            // A blank or whitespace keypad text in the file falls back to the caption.
            AddProperty(CreateStringProperty("Keypad", true,
                string.IsNullOrWhiteSpace(fileMenu.Keypad) ? fileMenu.Caption : fileMenu.Keypad));
            AddProperty(CreateStringProperty("ToolTip", false, fileMenu.Caption));

            CRC = fileMenu.CRC;
            Version = fileMenu.Version;
            // Keeps the part after a single dot: "3.ABC" gives "ABC", while "ABC" or "a.b.c" keeps
            // the first part, "ABC" or "a".
            var split = existingMenu.Identifier.Split('.');
            if (split.Length == 2)
            {
                Identifier = split[1];
            }
            else
            {
                Identifier = split[0];
            }
            SlotNumber = existingMenu.SlotNumber;

            // add the special menu 0 parameter which is in every menu.
            var menu0Param = existingMenu.Parameter(0) as Parameter;
            // Parameter 0 is copied only when the existing one is a Parameter with a database
            // definition; otherwise the menu has no parameter 0, because the file list below
            // excludes it.
            if (menu0Param != null)
            {
                if (menu0Param.DatabaseParameter != null)
                {
                    AddParameter(new Parameter(this, menu0Param.DatabaseParameter));
                }
            }
            AddCustomMenuParameters(fileMenu.Parameters.Where(p => p.Number != 0 && !string.IsNullOrEmpty(p.Name)));
        }


        private void AddCustomMenuParameters(IEnumerable<IParameter> parameters)
        {
            foreach (var fileParameter in parameters)
            {
                AddParameter(new CustomMenuParameter(this, fileParameter));
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if two parameters share a number or a name.
        /// </summary>
        private void AddParameter(IParameter parameter)
        {
            ParameterNamesDictionary.Add(parameter.Number, parameter.Name);
            ParametersDictionary.Add(parameter.Name, parameter);
        }

        private void AddProperty(IProperty property)
        {
            PropertiesDictionary.Add(property.Name, property);
            property.PropertyChanged += RaisePropertyChanged;
        }

        private static IProperty CreateStringProperty(string name, bool overridable, string value)
        {
            return new StringProperty(new Property
                                            {
                                                Name = name,
                                                Type = (int)PropertyType.String,
                                                Overridable = overridable,
                                                Conditions = new List<Condition>(),
                                                Value = value,
                                            });
        }

        /// <summary>
        /// The create flag is ignored; an unknown name logs a warning and returns null.
        /// </summary>
        protected override IParameter Parameter(string parameterName, bool create)
        {
            IParameter result;
            if (!ParametersDictionary.TryGetValue(parameterName, out result))
            {
                Log.Warn("Parameter name " + parameterName + " not recognised");
            }
            return result;
        }

        public override bool IsCustomisable { get { return true; } }
        public override bool IsUserCustomised { get { return true; } }
    }
}
