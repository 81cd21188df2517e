/*
 * Lets the user describe a conveyor by entering either its circumference or its diameter, and
 * keeps the machine-type unit setting's circumference in step. The entered number lives in
 * UnitInput, and IsCheckedDiam decides whether it is a diameter (multiplied by π) or a
 * circumference. Both check boxes persist through the settings provider. Every change to the
 * input, the mode or the selected unit goes through CircumferenceChanged, which refreshes both
 * display texts and writes the circumference back, except while the constructor is restoring
 * state.
 */
namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    using System.ComponentModel;
    using FenveZa.Connect.Extensions;
    using FenveZa.Common.Utils;
    using RENLEZA.Aoi.ExtensionMethods;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Aoi.Settings.MachineTypes;
    using RENLEZA.Aoi.ViewModels.PlcCm;

    public sealed class ConveyorPageViewModel : RatioSetupViewModelBase
    {
        /// <summary>
        /// True only inside the constructor, where it stops CircumferenceChanged from writing the
        /// setting's circumference while saved state is loaded back into the properties.
        /// </summary>
        private readonly bool _restoring;
        private readonly ISettingsProvider _settingsProvider;
        private bool _isCheckedDiam;
        private bool _isCheckedGearbox;
        private decimal _unitInput;

        public ConveyorPageViewModel(IPageViewModelAggregateService aggregateService, ISettingsProvider settingsProvider, IConveyorMachineTypeUnitSetting machineTypeUnitSetting, IGearboxDataControlViewModelFactory gearboxDataControlViewModelFactory) : base(aggregateService)
        {
            this._settingsProvider = settingsProvider;

            try
            {
                this._restoring = true;

                this.MachineTypeUnitSetting = machineTypeUnitSetting;
                this.MachineTypeUnitSetting.UnitTypeSelectedChanged += this.MachineTypeUnitSettingOnUnitTypeSelectedChanged;

                this.GearboxDataControlViewModel = gearboxDataControlViewModelFactory.Create(machineTypeUnitSetting, Resources.GearboxDataControlSetupOuputNameConveyor);

                // The mode must be restored before UnitInput, because it decides how the stored
                // circumference is turned back into the user's number: with diameter mode on, a
                // stored 31.4159265358979 gives UnitInput 10.
                this.IsCheckedDiam = this._settingsProvider.ReadDeviceSetting(this.SettingNameIsCheckedDiam, false);
                this.IsCheckedGearbox = this._settingsProvider.ReadDeviceSetting(this.SettingNameIsCheckedGearbox, false);
                this.UnitInput = this.IsCheckedDiam ? (this.MachineTypeUnitSetting.Circumference / 3.14159265358979M) : this.MachineTypeUnitSetting.Circumference;

                this.ImageDiagram = new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(@"/Assets/ConveyorDiag.png"));
            }
            finally
            {
                this._restoring = false;
            }
        }

        public IConveyorMachineTypeUnitSetting MachineTypeUnitSetting { get; }

        public GearboxDataControlViewModel GearboxDataControlViewModel { get; }

        public bool IsCheckedCirc
        {
            get => !this._isCheckedDiam;

            set => this.IsCheckedDiam = !value;
        }

        public bool IsCheckedDiam
        {
            get => this._isCheckedDiam;

            set
            {
                // Runs on every assignment, including the restore in the constructor. UnitInput is
                // left as it is, so switching modes reinterprets the same number: an input of 10
                // becomes a circumference of 31.4159265358979 in diameter mode.
                this.SetProperty(ref this._isCheckedDiam, value);
                this._settingsProvider.WriteDeviceSetting(this.SettingNameIsCheckedDiam, value.ToString());

                this.RaisePropertyChanged(nameof(this.IsCheckedCirc));
                this.CircumferenceChanged();
            }
        }

        public bool IsCheckedGearbox
        {
            get => this._isCheckedGearbox;

            set
            {
                this.SetProperty(ref this._isCheckedGearbox, value);
                this._settingsProvider.WriteDeviceSetting(this.SettingNameIsCheckedGearbox, value.ToString());

                if (!value)
                {
                    this.GearboxDataControlViewModel.Reset();
                }
            }
        }

        public string TextCircumference => string.Format("{0} = {1} {2}", Resources.ConveyorSetupViewCircumference, this.Circumference.FormatNumber(15), this.MachineTypeUnitSetting.UnitTypeSelected?.Name ?? string.Empty);

        public string TextDiameter
        {
            get
            {
                // In diameter mode the input already is the diameter; otherwise it is divided by
                // π, so an input of 31.4159265358979 shows a diameter of 10.
                var diameter = this.IsCheckedDiam ? this.UnitInputFormatted : this.UnitInputFormatted / 3.14159265358979M;

                return string.Format("{0} = {1} {2}", Resources.ConveyorSetupViewDiameter, diameter.FormatNumber(15), this.MachineTypeUnitSetting.UnitTypeSelected?.Name ?? string.Empty);
            }
        }

        public string GearboxOutputText => string.Format(Resources.GearboxDataControlRatioOutputLabel, Resources.GearboxDataControlSetupOuputNameConveyor);

        public decimal UnitInput
        {
            get => this._unitInput;

            // A change runs CircumferenceChanged through the SetProperty callback, which refreshes
            // the texts and, outside the constructor, pushes the new circumference to the setting.
            set => this.SetProperty(ref this._unitInput, value, nameof(this.UnitInput), this.CircumferenceChanged);
        }

        private decimal UnitInputFormatted => this.UnitInput.FormatNumber(15);

        private decimal Circumference => this.IsCheckedDiam ? (this.UnitInputFormatted * 3.14159265358979M) : this.UnitInputFormatted;

        /// <summary>
        /// Keys include the full type name, so each view model type stores its own check-box state.
        /// </summary>
        private string SettingNameIsCheckedDiam => this.GetType().FullName + "." + nameof(this.IsCheckedDiam);

        private string SettingNameIsCheckedGearbox => this.GetType().FullName + "." + nameof(this.IsCheckedGearbox);

        /// <summary>
        /// A new unit selection changes the unit name shown in both texts, so they are refreshed
        /// and the circumference is written again.
        /// </summary>
        private void MachineTypeUnitSettingOnUnitTypeSelectedChanged(object sender, PropertyChangedEventArgs e) => this.CircumferenceChanged();

        private void CircumferenceChanged()
        {
            this.RaisePropertyChanged(nameof(this.TextDiameter));
            this.RaisePropertyChanged(nameof(this.TextCircumference));

            if (!this._restoring)
            {
                this.MachineTypeUnitSetting.Circumference = this.Circumference;
            }
        }
    }
}
