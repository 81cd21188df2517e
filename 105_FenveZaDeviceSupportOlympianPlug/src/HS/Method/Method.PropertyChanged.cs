/*
 * Registers the HS family's PropertyChanged device method and sends its mode-dependent poll hook
 * to Property.Mode, so polling watches or releases the same parameter list that Mode.SetProperty
 * releases before writing a new mode.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using Property = FenveZa.DeviceSupport.Olympian.Plugins.HS.Property;

namespace FenveZa.DeviceSupport.Olympian.Plugins.HS.Method
{
    [DeviceMethodMetadataAttributes(LabelId.Method.PropertyChanged, 1, (int)Family.HS)]
    public class PropertyChanged : Base.Method.PropertyChanged
    {
        protected override void AddRemoveModeDependentParametersOnPoll(IDevice device, bool add)
        {
            Property.Mode.AddRemoveModeDependentParametersOnPoll(device, add);
        }
    }
}
