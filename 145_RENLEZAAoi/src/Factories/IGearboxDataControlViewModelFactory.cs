/*
 * Declares a factory that builds a gearbox data control view model from a unit setting and an
 * output name.
 */
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.ViewModels.PlcCm;

namespace RENLEZA.Aoi.Factories
{
    public interface IGearboxDataControlViewModelFactory
    {
        GearboxDataControlViewModel Create(IGearboxDataUnitSetting gearboxDataUnitSetting, string outputName);
    }
}
