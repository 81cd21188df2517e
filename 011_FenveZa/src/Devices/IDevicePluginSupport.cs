using System;
using System.Collections.Generic;

namespace FenveZa.Devices
{
    /// <summary>
    /// What device-support plug-ins may do with a database device beyond IDevice: read its units
    /// and models, rebuild its menu mapping and raise its change events.
    /// </summary>
    public interface IDevicePluginSupport : IDevice
    {
        IDictionary<long, IUnit> UnitsDictionary { get; }

        IModel GetModel(long value);

        void RaiseConfigurationStateChanged(ConfigurationState state);

        void UpdateMenuMappings();

        void RaiseConfigurationEvent();

        void RaiseLanguageEvent();

        void RaiseDestinationEvent(object sender, EventArgs e);

        void RaiseUnitEvent(object sender, EventArgs e);

        void RaiseVariableEvent(object sender, EventArgs e);
    }
}
