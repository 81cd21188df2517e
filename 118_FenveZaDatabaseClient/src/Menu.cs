using System;
using System.ComponentModel;
using System.Linq;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Properties;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// A menu of the database device. The mapping gives its number, type, slot and identifier, the
    /// database menu its texts, groups and parameter names; each parameter is fetched from the
    /// database the first time it is asked for.
    /// </summary>
    public class Menu : MenuBase
    {
        private bool _disposed;

        internal Menu(Device device, DatabaseServices.MenuNumber mapping, DatabaseServices.Menu databaseMenu)
            : base(device)
        {
            Name = databaseMenu.Name;
            Number = mapping.Number;
            Type = (MenuSubType)mapping.Type;
            SlotNumber = mapping.Slot;
            Identifier = mapping.Id;

            foreach (var item in databaseMenu.Properties)
            {
                IProperty property;
                if (item.Type == (int)PropertyType.String)
                {
                    property = new StringProperty(item);
                }
                else if (item.Type == (int)PropertyType.TranslatableString)
                {
                    property = new TranslatableStringProperty(item, device);
                    if (item.Conditions.Count != 0)
                    {
                        device.ConfigurationPropertyChanged += ((TranslatableStringProperty)property).RaisePropertyChanged;
                    }
                }
                else if (item.Type == (int)PropertyType.File)
                {
                    property = new FileProperty(item, device);
                    if (item.Conditions.Count != 0)
                    {
                        device.ConfigurationPropertyChanged += ((FileProperty)property).RaisePropertyChanged;
                    }
                }
                else
                {
                    property = new ConstantValueProperty(item, device, null);
                }
                PropertiesDictionary[property.Name] = property;
                property.PropertyChanged += RaisePropertyChanged;
            }

            foreach (var stub in databaseMenu.Parameters)
            {
                ParameterNamesDictionary[stub.Number] = stub.Name;
            }

            // Groups the device does not know are skipped.
            foreach (var group in databaseMenu.Groups.Select(g => device.Group(g.Name)).Where(g => g != null))
            {
                GroupsList.Add(group);
            }
        }

        /// <summary>
        /// Fetches the parameter from the database when it is first asked for (create true). A
        /// parameter of menu 0 bound to another menu stands for that menu's parameter.
        /// </summary>
        protected override IParameter Parameter(string parameterName, bool create)
        {
            IParameter parameter;
            if (ParametersDictionary.TryGetValue(parameterName, out parameter) || !create)
            {
                return parameter;
            }

            var databaseParameter = Device.GetDatabaseParameter(Name, parameterName);
            if (databaseParameter == null)
            {
                Log.Warn("Parameter name " + parameterName + " not found in menu " + Name);
                return null;
            }

            var value = databaseParameter.Properties.FirstOrDefault(p => p.Name == "Value");
            if (Number == 0 && value != null && value.Binding != null && value.Binding.Menu != 0)
            {
                parameter = new ParameterMenu0(this, databaseParameter, Device.Parameter(value.Binding.Menu, value.Binding.Parameter));
            }
            else
            {
                parameter = new Parameter(this, databaseParameter);
            }
            ParametersDictionary[parameterName] = parameter;
            return parameter;
        }

        /// <summary>
        /// Menus the database marks Customisable may be replaced by a custom menu of a parameter
        /// file.
        /// </summary>
        public override bool IsCustomisable
        {
            get
            {
                var property = Property("Customisable") as IConstantValueProperty;
                return property != null && property.Value.AsBool;
            }
        }

        public override bool IsUserCustomised
        {
            get { return false; }
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                Unsubscribe();
            }
            _disposed = true;
            base.Dispose(disposing);
        }
    }
}
