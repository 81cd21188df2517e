/*
 * Page view model for a rack and pinion machine. It shows the turn pitch, kept in the machine type
 * unit setting it is given. It also holds a gearbox checkbox, whose state the settings provider
 * keeps under a key built from the class name. The constructor loads that saved state and builds
 * the gearbox data control for the same unit setting. Unchecking the box resets that control's
 * data.
 */
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.PlcControlledMotion.Settings.MachineTypes;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    /// <summary>
    /// Turn pitch of the machine, and an optional gearbox whose ratio is reset to 1:1 when it is
    /// unchecked.
    /// </summary>
    public sealed class RackAndPinionPageViewModel : RatioSetupViewModelBase
    {
        private readonly ISettingsProvider _settingsProvider;
        private bool _isCheckedGearbox;

        public RackAndPinionPageViewModel(
            IPageViewModelAggregateService aggregateService,
            ISettingsProvider settingsProvider,
            IRackAndPinionMachineTypeUnitSetting machineTypeUnitSetting,
            IGearboxDataControlViewModelFactory gearboxDataControlViewModelFactory)
            : base(aggregateService)
        {
            _settingsProvider = settingsProvider;
            MachineTypeUnitSetting = machineTypeUnitSetting;
            ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/RackAndPinionDiag.png"));
            GearboxDataControlViewModel = gearboxDataControlViewModelFactory.Create(machineTypeUnitSetting, Resources.GearboxDataControlSetupOuputNameRackAndPinion);
            // Sets the field directly, so restoring the checkbox raises no change notification and
            // writes nothing back; false is used when no saved value is returned.
            _isCheckedGearbox = _settingsProvider.ReadDeviceSetting(SettingNameIsCheckedGearbox, false);
        }

        public IRackAndPinionMachineTypeUnitSetting MachineTypeUnitSetting { get; }

        public GearboxDataControlViewModel GearboxDataControlViewModel { get; }

        public double TurnPitch
        {
            get => MachineTypeUnitSetting.TurnPitch;
            // The setter stores the result of FormatNumber with 15, so reading TurnPitch back
            // gives that result rather than the raw value passed in.
            set => MachineTypeUnitSetting.TurnPitch = value.FormatNumber(15);
        }

        public bool IsCheckedGearbox
        {
            get => _isCheckedGearbox;
            set
            {
                SetProperty(ref _isCheckedGearbox, value);
                // Saved as the text of the bool on every set, even when SetProperty finds the
                // value unchanged.
                _settingsProvider.WriteDeviceSetting(SettingNameIsCheckedGearbox, value.ToString());
                if (!value)
                {
                    GearboxDataControlViewModel.Reset();
                }
            }
        }

        /// <summary>
        /// The key is the full type name plus ".IsCheckedGearbox", for example
        /// "FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels.RackAndPinionPageViewModel.IsCheckedGearbox",
        /// so each page class keeps its own checkbox state.
        /// </summary>
        private string SettingNameIsCheckedGearbox => $"{GetType().FullName}.IsCheckedGearbox";
    }
}
