using System;
using System.ComponentModel;
using System.Linq;
using FenveZa.Devices;

namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// What the database plug-ins (FenveZa.Database.*Plugins) call on the device when its
    /// configuration or a monitored parameter changes.
    /// </summary>
    public partial class Device
    {
        internal void RaiseConfigurationStateChanged(ConfigurationState state)
        {
            SetConfigurationState(state);
        }

        /// <summary>
        /// Builds the menus again from the menu mapping, whose conditions may pick other database
        /// menus for the new configuration.
        /// </summary>
        internal void UpdateMenuMappings()
        {
            foreach (var menu in _menus.Concat(_databaseMenus.Values).Distinct().OfType<IDisposable>())
            {
                menu.Dispose();
            }
            _menus.Clear();
            _databaseMenus.Clear();
            LoadMenus();
        }

        internal void RaiseConfigurationEvent()
        {
            Raise(ConfigurationPropertyChanged, this);
        }

        /// <summary>
        /// The texts follow the language, the unit texts among them.
        /// </summary>
        internal void RaiseLanguageEvent()
        {
            Raise(ConfigurationPropertyChanged, this);
            Raise(UnitPropertyChanged, this);
        }

        internal void RaiseVariableEvent(object sender, PropertyChangedEventArgs e)
        {
            Raise(VariablePropertyChanged, this);
        }

        internal void RaiseUnitEvent(object sender, PropertyChangedEventArgs e)
        {
            Raise(UnitPropertyChanged, this);
        }

        internal void RaiseDestinationEvent(object sender, PropertyChangedEventArgs e)
        {
            Raise(DestinationPropertyChanged, this);
        }
    }
}
