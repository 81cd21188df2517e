/*
 * Backs the rack-and-pinion ratio setup page. It exposes the turn pitch stored in the machine type
 * unit setting, a diagram image and a gearbox data control. It also keeps a per-device setting
 * that records whether the gearbox option is checked: the constructor reads it, every set writes
 * it back, and unchecking resets the gearbox data.
 */
using System.Windows.Media.Imaging;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Settings.MachineTypes;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.PlcCm;

namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    public sealed class RackAndPinionPageViewModel : RatioSetupViewModelBase
    {
        private readonly ISettingsProvider _settingsProvider;
        private bool _isCheckedGearbox;

        public RackAndPinionPageViewModel(
            IPageViewModelAggregateService aggregateService,
            ISettingsProvider settingsProvider,
            IRackAndPinionMachineTypeUnitSetting machineTypeUnitSetting,
            IGearboxDataControlViewModelFactory gearboxDataControlViewModelFactory) : base(aggregateService)
        {
            _settingsProvider = settingsProvider;
            MachineTypeUnitSetting = machineTypeUnitSetting;
            ImageDiagram = new BitmapImage(FenveZa.Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("/Assets/RackAndPinionDiag.png"));
            GearboxDataControlViewModel = gearboxDataControlViewModelFactory.Create(machineTypeUnitSetting, Properties.Resources.GearboxDataControlSetupOuputNameRackAndPinion);
            // Written straight to the field rather than through IsCheckedGearbox, so loading
            // doesn't write the setting back or reset the gearbox data; the default is false when
            // nothing is stored.
            _isCheckedGearbox = _settingsProvider.ReadDeviceSetting(SettingNameIsCheckedGearbox, false);
        }

        public IRackAndPinionMachineTypeUnitSetting MachineTypeUnitSetting { get; }

        public GearboxDataControlViewModel GearboxDataControlViewModel { get; }

        public double TurnPitch
        {
            get { return MachineTypeUnitSetting.TurnPitch; }
            // No backing field: reads and writes go straight to MachineTypeUnitSetting, and
            // FormatNumber is applied to the value before it is stored.
            set { MachineTypeUnitSetting.TurnPitch = value.FormatNumber(); }
        }

        public bool IsCheckedGearbox
        {
            get { return _isCheckedGearbox; }
            set
            {
                SetProperty(ref _isCheckedGearbox, value);
                // Saved on every set, even when SetProperty finds no change, and stored as the
                // bool's text, "True" or "False".
                _settingsProvider.WriteDeviceSetting(SettingNameIsCheckedGearbox, value.ToString());
                if (value)
                    return;

                // Reached only when the box is unchecked, so turning off the gearbox clears its
                // data.
                GearboxDataControlViewModel.Reset();
            }
        }

        /// <summary>
        /// Key made from the runtime type's full name, for example
        /// "RENLEZA.Aoi.PageViewModels.PlcCm.RackAndPinionPageViewModel.IsCheckedGearbox".
        /// </summary>
        private string SettingNameIsCheckedGearbox =>
            GetType().FullName + ".IsCheckedGearbox";
    }
}
