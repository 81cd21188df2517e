/*
 * Page view model for a belt and pulley machine: it shows the belt and pulley diagram and passes
 * the input and output ratio values straight through to the belt and pulley unit setting.
 */
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.PlcControlledMotion.Settings.MachineTypes;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    public sealed class BeltAndPulleyPageViewModel : RatioSetupViewModelBase
    {
        private readonly IBeltAndPulleyMachineTypeUnitSetting _machineTypeUnitSetting;

        public BeltAndPulleyPageViewModel(IPageViewModelAggregateService aggregateService, IBeltAndPulleyMachineTypeUnitSetting beltAndPulleyMachineTypeUnitSetting)
            : base(aggregateService)
        {
            _machineTypeUnitSetting = beltAndPulleyMachineTypeUnitSetting;
            ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/BeltAndPulleyDiag.png"));
        }

        public double RatioInput
        {
            get => _machineTypeUnitSetting.RatioInput;
            // Both ratio setters pass the value through FormatNumber(15) before storing it and
            // raise no property change of their own.
            set => _machineTypeUnitSetting.RatioInput = value.FormatNumber(15);
        }

        public double RatioOutput
        {
            get => _machineTypeUnitSetting.RatioOutput;
            set => _machineTypeUnitSetting.RatioOutput = value.FormatNumber(15);
        }
    }
}
