/*
 * Backs the belt-and-pulley ratio setup page by passing two ratio values straight through to the
 * injected machine-type unit setting, and loads the page's diagram from assembly resources. The
 * view model keeps no copy of the ratios, so a read always returns the setting's current value.
 */
namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    using RENLEZA.Aoi.ExtensionMethods;
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Aoi.Settings.MachineTypes;
    using RENLEZA.Aoi.ViewModels.PlcCm;
    using FenveZa.Common.Utils;

    public sealed class BeltAndPulleyPageViewModel : RatioSetupViewModelBase
    {
        private readonly IBeltAndPulleyMachineTypeUnitSetting _machineTypeUnitSetting;

        public BeltAndPulleyPageViewModel(IPageViewModelAggregateService aggregateService, IBeltAndPulleyMachineTypeUnitSetting beltAndPulleyMachineTypeUnitSetting) : base(aggregateService)
        {
            _machineTypeUnitSetting = beltAndPulleyMachineTypeUnitSetting;

            this.ImageDiagram = new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(@"/Assets/BeltAndPulleyDiag.png"));
        }

        public double RatioInput
        {
            get => this._machineTypeUnitSetting.RatioInput;

            // Writes go through FormatNumber(15) before they are stored, so reading the property
            // back may not return the exact value just assigned.
            set => this._machineTypeUnitSetting.RatioInput = value.FormatNumber(15);
        }

        public double RatioOutput
        {
            get => this._machineTypeUnitSetting.RatioOutput;

            set => this._machineTypeUnitSetting.RatioOutput = value.FormatNumber(15);
        }
    }
}
