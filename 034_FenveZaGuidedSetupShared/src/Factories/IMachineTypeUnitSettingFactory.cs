/*
 * Factory contract returning the unit setting for the current machine type.
 */
using FenveZa.GuidedSetup.Shared.Settings;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    public interface IMachineTypeUnitSettingFactory
    {
        IMachineTypeUnitSetting CurrentMachineTypeUnitSetting();
    }
}
