/*
 * Sets up the standard gearbox ratio page: it loads the diagram and creates a gearbox data control
 * view model for the injected standard gearbox ratio setting, with its output named by the literal
 * "machine".
 */
namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Aoi.Settings.MachineTypes;
    using RENLEZA.Aoi.ViewModels.PlcCm;
    using FenveZa.Common.Utils;

    public sealed class GearboxRatioPageViewModel : RatioSetupViewModelBase
    {
        public GearboxRatioPageViewModel(IPageViewModelAggregateService aggregateService, IStandardGearboxRatioMachineTypeUnitSetting standardGearboxRatioMachineTypeUnitSetting, IGearboxDataControlViewModelFactory gearboxDataControlViewModelFactory) : base(aggregateService)
        {
            this.ImageDiagram = new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(@"/Assets/StandardGearboxRatioDiag.png"));
            // Unlike the conveyor page, the output name here is a fixed string, not a resource.
            this.GearboxDataControlViewModel = gearboxDataControlViewModelFactory.Create(standardGearboxRatioMachineTypeUnitSetting, "machine");
        }

        public GearboxDataControlViewModel GearboxDataControlViewModel { get; }
    }
}
