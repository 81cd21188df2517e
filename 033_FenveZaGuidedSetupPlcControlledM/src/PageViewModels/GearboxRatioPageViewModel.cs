/*
 * Gearbox ratio page view model that shows a diagram image taken from the assembly's assets and
 * exposes a gearbox data control view model built from the standard gearbox ratio machine-type
 * unit setting.
 */
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories;
using FenveZa.GuidedSetup.PlcControlledMotion.Settings.MachineTypes;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    public sealed class GearboxRatioPageViewModel : RatioSetupViewModelBase
    {

        public GearboxRatioPageViewModel(IPageViewModelAggregateService aggregateService,
            IStandardGearboxRatioMachineTypeUnitSetting standardGearboxRatioMachineTypeUnitSetting,
            IGearboxDataControlViewModelFactory gearboxDataControlViewModelFactory) : base(aggregateService)
        {
            // The image path is made relative to the assembly by the helper, so the asset must be
            // built into that assembly.
            ImageDiagram = new System.Windows.Media.Imaging.BitmapImage(
                PackUriHelper.CreateAssemblyRelativeUri("/Assets/StandardGearboxRatioDiag.png")
            );

            // Built once here; the property is get-only, so the view always binds to this single
            // instance.
            GearboxDataControlViewModel = gearboxDataControlViewModelFactory.Create(standardGearboxRatioMachineTypeUnitSetting, "machine");
        }
        public GearboxDataControlViewModel GearboxDataControlViewModel { get; }
    }
}
