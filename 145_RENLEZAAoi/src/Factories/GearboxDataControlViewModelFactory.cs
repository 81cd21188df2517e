/*
 * Creates a gearbox data control view model from a unit setting and an output name, passing both
 * on unchanged.
 */
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.ViewModels.PlcCm;

namespace RENLEZA.Aoi.Factories
{
    public class GearboxDataControlViewModelFactory : IGearboxDataControlViewModelFactory
    {
        public GearboxDataControlViewModel Create(IGearboxDataUnitSetting gearboxDataUnitSetting, string outputName)
            => new GearboxDataControlViewModel(gearboxDataUnitSetting, outputName);
    }
}
