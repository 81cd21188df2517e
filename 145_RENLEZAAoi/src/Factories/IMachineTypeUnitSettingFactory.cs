using RENLEZA.Aoi.Settings;

namespace RENLEZA.Aoi.Factories
{
    public interface IMachineTypeUnitSettingFactory
    {
        /// <summary>
        /// There are no parameters, so whatever picks the setting lives inside the implementation.
        /// </summary>
        IMachineTypeUnitSetting CurrentMachineTypeUnitSetting();
    }
}
