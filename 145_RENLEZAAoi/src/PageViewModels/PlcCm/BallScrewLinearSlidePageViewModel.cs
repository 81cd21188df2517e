/*
 * View model for a ball-screw linear slide setup page. It exposes the machine-type unit setting, a
 * diagram image and a gearbox data sub-view-model built from that same setting. It also saves
 * whether the gearbox option is ticked. TurnPitch reads and writes straight through to the unit
 * setting, so the view model keeps no copy of it. Unticking the gearbox saves the choice and then
 * resets the gearbox sub-view-model.
 */
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.Settings.MachineTypes;
using RENLEZA.Aoi.ViewModels.PlcCm;

namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    public sealed class BallScrewLinearSlidePageViewModel : RatioSetupViewModelBase
    {
        private readonly ISettingsProvider _settingsProvider;
        private bool _isCheckedGearbox;

        public BallScrewLinearSlidePageViewModel(
            IPageViewModelAggregateService aggregateService,
            ISettingsProvider settingsProvider,
            IBallScrewLinearSlideMachineTypeUnitSetting machineTypeUnitSetting,
            IGearboxDataControlViewModelFactory gearboxDataControlViewModelFactory)
            : base(aggregateService)
        {
            _settingsProvider = settingsProvider;

            MachineTypeUnitSetting = machineTypeUnitSetting;

            ImageDiagram = new BitmapImage(
                PackUriHelper.CreateAssemblyRelativeUri("/Assets/BallScrewDiag.png"));

            GearboxDataControlViewModel = gearboxDataControlViewModelFactory.Create(
                machineTypeUnitSetting,
                Resources.GearboxDataControlSetupOuputNameBallScrewLinearSlide);

            // The saved tick state is read only after the gearbox sub-view-model exists, and it is
            // false when nothing has been saved.
            _isCheckedGearbox = _settingsProvider.ReadDeviceSetting(SettingNameIsCheckedGearbox, false);
        }

        public IBallScrewLinearSlideMachineTypeUnitSetting MachineTypeUnitSetting { get; }

        public GearboxDataControlViewModel GearboxDataControlViewModel { get; }

        public double TurnPitch
        {
            get => MachineTypeUnitSetting.TurnPitch;
            // Values pass through FormatNumber(15) before they reach the unit setting, so a later
            // get returns the formatted value.
            set => MachineTypeUnitSetting.TurnPitch = value.FormatNumber(15);
        }

        public bool IsCheckedGearbox
        {
            get => _isCheckedGearbox;
            set
            {
                SetProperty(ref _isCheckedGearbox, value);
                // The setting is written on every set, even when SetProperty finds the value
                // unchanged, because its result is not checked.
                _settingsProvider.WriteDeviceSetting(SettingNameIsCheckedGearbox, value.ToString());

                if (value)
                {
                    return;
                }

                GearboxDataControlViewModel.Reset();
            }
        }

        /// <summary>
        /// The key is built from the runtime type's full name, so each page class keeps its own
        /// saved tick state.
        /// </summary>
        private string SettingNameIsCheckedGearbox => GetType().FullName + ".IsCheckedGearbox";
    }
}
