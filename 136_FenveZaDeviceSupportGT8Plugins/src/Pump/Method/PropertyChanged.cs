using FenveZa.Devices;
using FenveZa.DeviceSupport.GT8.Plugins.Pump.Property;

namespace FenveZa.DeviceSupport.GT8.Plugins.Pump.Method
{
    /// <summary>
    /// Method handler PropertyChanged for the pump plugin.
    /// Adds or removes the mode dependent parameters on the poll.
    /// </summary>
    [DeviceMethodMetadataAttributes("PropertyChanged", 0, new[] { 23 })]
    public class PropertyChanged : Base.Method.PropertyChanged
    {
        // Gives the base handler the pump mode-dependent parameter list, shared with Mode and
        // ValueProviderInitialisation.
        protected override void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            Mode.AddRemoveModeDependentParametersOnPoll(device, add);
        }
    }
}
