/*
 * Gives the base ValueProviderInitialisation handler the pump's mode-dependent parameter
 * monitoring by forwarding its override to Mode.AddRemoveModeDependentParametersOnPoll.
 */
using FenveZa.Devices;
using FenveZa.DeviceSupport.GT8.Plugins.Pump.Property;

namespace FenveZa.DeviceSupport.GT8.Plugins.Pump.Method
{
    [DeviceMethodMetadataAttributes("ValueProviderInitialisation", 0, new[] { 23 })]
    public class ValueProviderInitialisation : Base.Method.ValueProviderInitialisation
    {
        // The same delegation is used by the pump's PropertyChanged handler, so both handlers
        // watch the same parameter list.
        protected override void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            Mode.AddRemoveModeDependentParametersOnPoll(device, add);
        }
    }
}
