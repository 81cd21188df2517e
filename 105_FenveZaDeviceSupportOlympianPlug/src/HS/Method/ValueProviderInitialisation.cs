/*
 * Reuses the base value-provider initialisation and replaces only how mode-dependent poll
 * parameters are added or removed, delegating that to the HS Mode property.
 */
using FenveZa.Devices;
using BaseValueProviderInitialisation = FenveZa.DeviceSupport.Olympian.Plugins.Base.Method.ValueProviderInitialisation;
using HSModeProperty = FenveZa.DeviceSupport.Olympian.Plugins.HS.Property.Mode;

namespace FenveZa.DeviceSupport.Olympian.Plugins.HS.Method
{
    [DeviceMethodMetadataAttributes(nameof(ValueProviderInitialisation), DeviceVersion.Base, new int[] { 263 })]
    public class ValueProviderInitialisation : BaseValueProviderInitialisation
    {
        // add is passed through unchanged to the HS Mode helper.
        protected override void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            HSModeProperty.AddRemoveModeDependentParametersOnPoll(device, add);
        }
    }
}
