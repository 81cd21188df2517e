/*
 * Lets the user enter a conveyor's size as either a diameter or a circumference, and keeps the
 * machine type unit setting's Circumference in step with that input. The constructor restores both
 * check boxes from device settings and loads the stored circumference into UnitInput, dividing it
 * by pi in diameter mode. While this happens, _restoring makes CircumferenceChanged refresh only
 * the display texts and skip writing back. After construction, these each run
 * CircumferenceChanged, which refreshes both texts and stores the recomputed circumference: the
 * IsCheckedDiam setter, UnitInput through its SetProperty callback, and a change of the selected
 * unit. The gearbox check box writes its own setting and resets the gearbox view model when it is
 * cleared.
 */
using System.ComponentModel;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.PlcControlledMotion.Settings.MachineTypes;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels;

public sealed class ConveyorPageViewModel : RatioSetupViewModelBase
{
    /// <summary>
    /// True only while the constructor runs; CircumferenceChanged reads it so that restoring values
    /// does not write Circumference back to the unit setting.
    /// </summary>
    private readonly bool _restoring;
    private readonly ISettingsProvider _settingsProvider;
    private bool _isCheckedDiam;
    private bool _isCheckedGearbox;
    private decimal _unitInput;

    public ConveyorPageViewModel(IPageViewModelAggregateService aggregateService,
        ISettingsProvider settingsProvider,
        IConveyorMachineTypeUnitSetting machineTypeUnitSetting,
        IGearboxDataControlViewModelFactory gearboxDataControlViewModelFactory)
        : base(aggregateService)
    {
        _settingsProvider = settingsProvider;

        try
        {
            // Set before any property is assigned, because the IsCheckedDiam and UnitInput setters
            // lead into CircumferenceChanged, which must not overwrite Circumference while it is
            // still being read.
            _restoring = true;

            MachineTypeUnitSetting = machineTypeUnitSetting;
            MachineTypeUnitSetting.UnitTypeSelectedChanged += MachineTypeUnitSettingOnUnitTypeSelectedChanged;
            // Created before IsCheckedGearbox is restored, because that setter calls Reset on this
            // view model whenever the value is false, and false is also the default read below.
            GearboxDataControlViewModel = gearboxDataControlViewModelFactory.Create(machineTypeUnitSetting,
                Resources.GearboxDataControlSetupOuputNameConveyor);

            IsCheckedDiam = _settingsProvider.ReadDeviceSetting(SettingNameIsCheckedDiam, false);
            IsCheckedGearbox = _settingsProvider.ReadDeviceSetting(SettingNameIsCheckedGearbox, false);

            // In diameter mode the stored circumference becomes a diameter, e.g. 314.159265358979
            // / 3.14159265358979 = 100, which Circumference later multiplies back to
            // 314.159265358979.
            UnitInput = IsCheckedDiam ? MachineTypeUnitSetting.Circumference / 3.14159265358979m : MachineTypeUnitSetting.Circumference;

            ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/ConveyorDiag.png"));
        }
        finally
        {
            _restoring = false;
        }
    }

    public IConveyorMachineTypeUnitSetting MachineTypeUnitSetting { get; }

    public GearboxDataControlViewModel GearboxDataControlViewModel { get; }

    public bool IsCheckedCirc
    {
        get => !IsCheckedDiam;
        set => IsCheckedDiam = !value;
    }

    public bool IsCheckedDiam
    {
        get => _isCheckedDiam;
        set
        {
            SetProperty(ref _isCheckedDiam, value);

            _settingsProvider.WriteDeviceSetting(SettingNameIsCheckedDiam, value.ToString());
            RaisePropertyChanged(nameof(IsCheckedCirc));
            CircumferenceChanged();
        }
    }

    public bool IsCheckedGearbox
    {
        get => _isCheckedGearbox;
        set
        {
            SetProperty(ref _isCheckedGearbox, value);

            _settingsProvider.WriteDeviceSetting(SettingNameIsCheckedGearbox, value.ToString());

            if (value)
            {
                return;
            }

            GearboxDataControlViewModel.Reset();
        }
    }

    public string TextCircumference =>
        $"{Resources.ConveyorSetupViewCircumference} = {Circumference.FormatNumber(15)} {(MachineTypeUnitSetting.UnitTypeSelected?.Name ?? string.Empty)}";

    public string TextDiameter
    {
        get
        {
            // UnitInput holds a diameter when IsCheckedDiam is true and a circumference otherwise,
            // so only the circumference case divides by pi; for example, 31.4159265358979 gives
            // 10.
            var up = IsCheckedDiam ? UnitInputFormatted : UnitInputFormatted / 3.14159265358979m;
            return $"{Resources.ConveyorSetupViewDiameter} = {up.FormatNumber(15)} {(MachineTypeUnitSetting.UnitTypeSelected?.Name ?? string.Empty)}";
        }
    }

    public string GearboxOutputText => string.Format(Resources.GearboxDataControlRatioOutputLabel, Resources.GearboxDataControlSetupOuputNameConveyor);

    public decimal UnitInput
    {
        get => _unitInput;
        set => SetProperty(ref _unitInput, value, nameof(UnitInput), CircumferenceChanged);
    }

    private decimal UnitInputFormatted => UnitInput.FormatNumber(15);

    private decimal Circumference => IsCheckedDiam ? UnitInputFormatted * 3.14159265358979m : UnitInputFormatted;

    /// <summary>
    /// Both keys include the full type name, so these settings are stored separately for each page
    /// type.
    /// </summary>
    private string SettingNameIsCheckedDiam => $"{GetType().FullName}.IsCheckedDiam";

    private string SettingNameIsCheckedGearbox => $"{GetType().FullName}.IsCheckedGearbox";

    private void MachineTypeUnitSettingOnUnitTypeSelectedChanged(object sender, PropertyChangedEventArgs e)
    {
        CircumferenceChanged();
    }

    private void CircumferenceChanged()
    {
        RaisePropertyChanged(nameof(TextDiameter));
        RaisePropertyChanged(nameof(TextCircumference));

        if (_restoring)
        {
            return;
        }

        MachineTypeUnitSetting.Circumference = Circumference;
    }
}
