/*
 * Creates a gearbox data control view model over a gearbox unit setting and an output name; each
 * call returns a new instance.
 */
using FenveZa.GuidedSetup.PlcControlledMotion.Settings;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Factories
{
    public sealed class GearboxDataControlViewModelFactory : IGearboxDataControlViewModelFactory
    {
        public GearboxDataControlViewModel Create(IGearboxDataUnitSetting gearboxDataUnitSetting, string outputName)
            => new GearboxDataControlViewModel(gearboxDataUnitSetting, outputName);
    }
}
