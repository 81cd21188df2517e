/*
 * Runs a drive auto-tune from a WPF control. It reads the device's drive mode to pick a setup
 * type, asks the device's auto-tune proxy for the tune-type names, filters them by the Standard or
 * Inertia mode and preselects the one AutoTune recommends. Pressing start snapshots the parameters
 * the chosen tune will change, hands the proxy to an AutoTune object and follows its status events
 * on the dispatcher in a status alert. Drive-status changes feed the enabled flag, the inhibit
 * warning and trip recovery, and an open-loop control-mode parameter decides whether an overlay
 * lets the user pass this step.
 */
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Controls.Devices.Overlays;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Parameters;
using FenveZa.Setup.Services.Devices.Proxies;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Tuning;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Alert = FenveZa.Setup.Controls.Alert;
using ParameterNumber = FenveZa.Setup.Parameters.ParameterNumber;

namespace FenveZa.Setup.Controls.Tuning;

public partial class AutoTuneControl : DeviceControlBase
{
    /// <summary>
    /// Setup kinds the control tells apart. UpdateSetupType only produces OPEN_LOOP, RFC_A_FEEDBACK
    /// or RFC_S_FEEDBACK, because the SetupType setter turns NOT_SPECIFIED into RFC_S_FEEDBACK.
    /// </summary>
    public enum T_SETUP_TYPE
    {
        NOT_SPECIFIED,
        OPEN_LOOP,
        RFC_A_FEEDBACK,
        RFC_S_FEEDBACK,
        RFC_S_SENSORLESS,
        RFC_A_SENSORLESS,
        // The names the drive setup workspace's auto-tune tool (FenveZa.Setup.Workspaces.DriveSetup) passes; Initialise
        // works the setup type out from the device whatever it is given.
        DS_AUTOTUNE_SERVO = RFC_S_FEEDBACK,
        /// <summary>
        /// Aliases share the underlying value, so DS_AUTOTUNE_SERVO, DS_AUTOTUNE_LINEAR and
        /// RFC_S_FEEDBACK compare equal and cannot be separate cases in one switch.
        /// </summary>
        DS_AUTOTUNE_SPINDLE = RFC_A_FEEDBACK,
        DS_AUTOTUNE_LINEAR = RFC_S_FEEDBACK,
        DS_AUTOTUNE_UNINITIALISED = NOT_SPECIFIED
    }

    /// <summary>
    /// Drive status values compared with DriveStatus. Inhibit is the only status for which
    /// AutotuneEnabled is true, and it yields an empty AutotuneDisabledWarning.
    /// </summary>
    private const int Inhibit = 0;

    /// <summary>
    /// A TripActive status selects the tripped warning, sets _driveWasTripped and keeps
    /// post-failure status monitoring running.
    /// </summary>
    private const int TripActive = 9;

    /// <summary>
    /// Selects the undervoltage text in AutotuneDisabledWarning.
    /// </summary>
    private const int UnderVoltage = 15;

    /// <summary>
    /// Control-mode values. Fixed and Square make NoAutotuneControlMode true on any drive.
    /// </summary>
    private const int Fixed = 2;

    private const int Square = 5;

    /// <summary>
    /// Counts only when IsRelevantOlympian holds. On other drives this value does not let the user
    /// pass the step.
    /// </summary>
    private const int OlympianFixedTapered = 6;

    /// <summary>
    /// The change callback moves the OnDriveStatusChanged subscription from the old parameter to
    /// the new one, so later value changes keep refreshing the enabled and warning state.
    /// </summary>
    public static DependencyProperty DriveStatusProperty = DependencyProperty.Register("DriveStatus", typeof(IParameter), typeof(AutoTuneControl), new PropertyMetadata(OnDriveStatusPropertyChanged));

    /// <summary>
    /// Changing the mode updates the help id and section strings only. The type list is filtered by
    /// whatever AutoTuneMode holds when DetermineAutotuneModes next runs.
    /// </summary>
    public static DependencyProperty AutoTuneModeProperty = DependencyProperty.Register("AutoTuneMode", typeof(AutoTuneMode), typeof(AutoTuneControl), new PropertyMetadata(OnAutoTuneModeChanged));

    /// <summary>
    /// Bound two-way into the pass overlay's NextCommandProperty by CreatePassOpenLoopOverlay.
    /// </summary>
    public static readonly DependencyProperty NextCommandProperty = DependencyProperty.Register("NextCommand", typeof(ICommand), typeof(AutoTuneControl), new PropertyMetadata(null));

    private string _infoSectionHeader;

    private string _basicInfoText;

    private string _autoTuneConfigurationHeader;

    private string _testSectionHeader;

    private string _autoTuneTypesHelpId;

    /// <summary>
    /// Written only through the SetupType setter, which never stores NOT_SPECIFIED. The first
    /// assignment therefore always differs from the default and runs SetControls.
    /// </summary>
    private T_SETUP_TYPE _setupType;

    /// <summary>
    /// Created in the constructor. It holds the in-progress and cancel flags, the best-type choice
    /// and the tuned values read back after a tune.
    /// </summary>
    private readonly AutoTune _autoTune;

    /// <summary>
    /// Set by any selection change while the _User handler is attached. Once true,
    /// DetermineAutotunePreselection stops overriding the selection, and nothing here clears it.
    /// </summary>
    private bool _userSetCombobox;

    /// <summary>
    /// Remembers a TripActive status so the first later non-trip status hides the alert panel once.
    /// </summary>
    private bool _driveWasTripped;

    /// <summary>
    /// Separate from the DriveStatus dependency property. It is fetched from the drive proxy after
    /// a failed tune and monitored until the drive recovers.
    /// </summary>
    private IParameter _driveStatus;

    private IParameter _motorLoadInertia;

    private IParameter _mechanicalLoadTestLevel;

    /// <summary>
    /// Starts empty so a binding has a list before any device arrives.
    /// </summary>
    private List<string> _autotuneTypes = new List<string>();

    private bool _manualAutoTuneSelected;

    private bool _showMechanicalBrakeActive;

    private IParameter _controlMode;

    /// <summary>
    /// Bound into the pass overlay's IsOverlayActiveProperty, so true shows that overlay.
    /// </summary>
    private bool _openLoopCanPassAutotune;

    private bool _tuningSettingsEnabled = true;

    /// <summary>
    /// Captured right after InitializeComponent, so SetControlModeAndOverlay can restore it when
    /// the pass overlay no longer applies.
    /// </summary>
    private readonly CTOverlay _defaultOverlay;

    /// <summary>
    /// Built once on first use through PassOpenLoopOverlay and reused, so its bindings are created
    /// a single time.
    /// </summary>
    private CTOverlay _cachedPassOpenLoopOverlay;

    private ObservableCollection<AutotunedParameter> _autoTunedParameters;

    private IWorkspaceDrive _workspaceDrive;

    /// <summary>
    /// Raised by AutoTuneStateChanged after start or cancel clicks, CancelAutotune, success, and
    /// failure with a device.
    /// </summary>
    public EventHandler AutoTuneInProgressChanged;

    private CTOverlay PassOpenLoopOverlay => _cachedPassOpenLoopOverlay ?? (_cachedPassOpenLoopOverlay = CreatePassOpenLoopOverlay());

    public ObservableCollection<AutotunedParameter> AutoTunedParameters
    {
        get
        {
            return _autoTunedParameters;
        }
        set
        {
            if (!object.Equals(value, _autoTunedParameters))
            {
                _autoTunedParameters = value;
                OnPropertyChanged("AutoTunedParameters");
            }
        }
    }

    public ICommand NextCommand
    {
        get
        {
            return (ICommand)GetValue(NextCommandProperty);
        }
        set
        {
            SetValue(NextCommandProperty, value);
        }
    }

    public AutoTuneMode AutoTuneMode
    {
        get
        {
            return (AutoTuneMode)GetValue(AutoTuneModeProperty);
        }
        set
        {
            SetValue(AutoTuneModeProperty, value);
        }
    }

    /// <summary>
    /// WPF bindings call SetValue directly and skip this setter's two notifications. The property
    /// callback's subscription still covers later value changes.
    /// </summary>
    public IParameter DriveStatus
    {
        get
        {
            return (IParameter)GetValue(DriveStatusProperty);
        }
        set
        {
            SetValue(DriveStatusProperty, value);
            OnPropertyChanged("AutotuneEnabled");
            OnPropertyChanged("ShowInhibitWarning");
        }
    }

    public string InfoSectionHeader
    {
        get
        {
            return _infoSectionHeader;
        }
        set
        {
            if (!object.Equals(value, _infoSectionHeader))
            {
                _infoSectionHeader = value;
                OnPropertyChanged("InfoSectionHeader");
            }
        }
    }

    public string BasicInfoText
    {
        get
        {
            return _basicInfoText;
        }
        set
        {
            if (!object.Equals(value, _basicInfoText))
            {
                _basicInfoText = value;
                OnPropertyChanged("BasicInfoText");
            }
        }
    }

    public string AutoTuneConfigurationHeader
    {
        get
        {
            return _autoTuneConfigurationHeader;
        }
        set
        {
            if (!object.Equals(value, _autoTuneConfigurationHeader))
            {
                _autoTuneConfigurationHeader = value;
                OnPropertyChanged("AutoTuneConfigurationHeader");
            }
        }
    }

    public string TestSectionHeader
    {
        get
        {
            return _testSectionHeader;
        }
        set
        {
            if (!object.Equals(value, _testSectionHeader))
            {
                _testSectionHeader = value;
                OnPropertyChanged("TestSectionHeader");
            }
        }
    }

    public IParameter MotorLoadInertia
    {
        get
        {
            return _motorLoadInertia;
        }
        set
        {
            if (!object.Equals(value, _motorLoadInertia))
            {
                _motorLoadInertia = value;
                OnPropertyChanged("MotorLoadInertia");
            }
        }
    }

    public IParameter MechanicalLoadTestLevel
    {
        get
        {
            return _mechanicalLoadTestLevel;
        }
        set
        {
            if (!object.Equals(value, _mechanicalLoadTestLevel))
            {
                _mechanicalLoadTestLevel = value;
                OnPropertyChanged("MechanicalLoadTestLevel");
            }
        }
    }

    /// <summary>
    /// True only when DriveStatus holds a PValue equal to Inhibit. A null parameter, a non-PValue
    /// value or a status such as 9 gives false.
    /// </summary>
    public bool AutotuneEnabled
    {
        get
        {
            if (DriveStatus?.Value is PValue value)
            {
                return value == Inhibit;
            }
            return false;
        }
    }

    /// <summary>
    /// Reading this also raises a change for AutotuneDisabledWarning, so the warning text refreshes
    /// with it. The result is true only when the tune is not enabled, none is running and the
    /// connection reports Connected. For example, status 9 while connected and idle gives true.
    /// </summary>
    public bool ShowInhibitWarning
    {
        get
        {
            OnPropertyChanged("AutotuneDisabledWarning");
            if (!AutotuneEnabled && !AutotuneInProgress)
            {
                return DeviceHasHealthyConnection();
            }
            return false;
        }
    }

    public List<string> AutotuneTypes
    {
        get
        {
            return _autotuneTypes;
        }
        set
        {
            if (!object.Equals(value, _autotuneTypes))
            {
                _autotuneTypes = value;
                OnPropertyChanged("AutotuneTypes");
            }
        }
    }

    public string AutoTuneTypesHelpId
    {
        get
        {
            return _autoTuneTypesHelpId;
        }
        set
        {
            if (!object.Equals(value, _autoTuneTypesHelpId))
            {
                _autoTuneTypesHelpId = value;
                OnPropertyChanged("AutoTuneTypesHelpId");
            }
        }
    }

    public bool ManualEntrySelected
    {
        get
        {
            return _manualAutoTuneSelected;
        }
        set
        {
            if (!object.Equals(value, _manualAutoTuneSelected))
            {
                _manualAutoTuneSelected = value;
                OnPropertyChanged("ManualEntrySelected");
            }
        }
    }

    /// <summary>
    /// Help texts exposed for binding from the resource strings.
    /// </summary>
    public string RFC_S_AutoTune_Types_Help => FenveZa.Setup.Controls.Tuning.Properties.SR.RFC_S_Autotune_Types_Help;

    public string RFC_S_AutoTune_Parameters_Help => FenveZa.Setup.Controls.Tuning.Properties.SR.RFC_S_Autotune_Parameters_Help;

    public string Motion_Direction_AutoTune_Types_Help => FenveZa.Setup.Controls.Tuning.Properties.SR.Motion_Direction_AutoTune_Types_Help;

    /// <summary>
    /// Reflects the cancel flag set by the start/stop button or CancelAutotune.
    /// </summary>
    public bool IsCancelling => _autoTune?.Cancel ?? false;

    public bool ShowMechanicalBrakeActive
    {
        get
        {
            return _showMechanicalBrakeActive;
        }
        set
        {
            if (!object.Equals(value, _showMechanicalBrakeActive))
            {
                _showMechanicalBrakeActive = value;
                OnPropertyChanged("ShowMechanicalBrakeActive");
            }
        }
    }

    /// <summary>
    /// Cleared when the button starts a tune, and set again by SetCompleteOK and SetCompleteFail.
    /// </summary>
    public bool TuningSettingsEnabled
    {
        get
        {
            return _tuningSettingsEnabled;
        }
        set
        {
            if (_tuningSettingsEnabled != value)
            {
                _tuningSettingsEnabled = value;
                OnPropertyChanged("TuningSettingsEnabled");
            }
        }
    }

    /// <summary>
    /// Maps the status to warning text: 15 gives undervoltage, 9 tripped, 0 empty, and any other
    /// value the drive-active text. A null DriveStatus gives empty. The case order does not matter,
    /// because C# switch cases do not fall through.
    /// </summary>
    public string AutotuneDisabledWarning
    {
        get
        {
            if (DriveStatus != null)
            {
                switch (DriveStatus.Value.AsInt)
                {
                case UnderVoltage:
                    return FenveZa.Setup.Controls.Tuning.Properties.SR.AutotuneDisabledUndervoltageWarning;
                case TripActive:
                    return FenveZa.Setup.Controls.Tuning.Properties.SR.AutotuneDisabledTrippedWarning;
                default:
                    return FenveZa.Setup.Controls.Tuning.Properties.SR.AutotuneDisabledDriveActiveWarning;
                case Inhibit:
                    break;
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Set in OnDeviceChanged from the locator, and only when the locator returns a drive, so
    /// otherwise the previous drive stays.
    /// </summary>
    public IWorkspaceDrive WorkspaceDrive
    {
        get
        {
            return _workspaceDrive;
        }
        private set
        {
            if (_workspaceDrive != value)
            {
                _workspaceDrive = value;
                OnPropertyChanged("WorkspaceDrive");
            }
        }
    }

    /// <summary>
    /// The setter moves ControlModeOnPropertyChanged from the old parameter to the new one;
    /// assigning null just detaches it. No change notification is raised for ControlMode itself.
    /// </summary>
    public IParameter ControlMode
    {
        get
        {
            return _controlMode;
        }
        set
        {
            if (_controlMode != null)
            {
                ControlMode.PropertyChanged -= ControlModeOnPropertyChanged;
            }
            _controlMode = value;
            if (_controlMode != null)
            {
                ControlMode.PropertyChanged += ControlModeOnPropertyChanged;
            }
        }
    }

    public bool OpenLoopCanPassAutotune
    {
        get
        {
            return _openLoopCanPassAutotune;
        }
        set
        {
            if (_openLoopCanPassAutotune != value)
            {
                _openLoopCanPassAutotune = value;
                OnPropertyChanged("OpenLoopCanPassAutotune");
            }
        }
    }

    /// <summary>
    /// A new value runs SetControls, which resets the type selection and status UI. For example, a
    /// switch from RFCS to an unlisted mode maps both to RFC_S_FEEDBACK, so nothing is reset.
    /// </summary>
    private T_SETUP_TYPE SetupType
    {
        get
        {
            return _setupType;
        }
        set
        {
            if (value == T_SETUP_TYPE.NOT_SPECIFIED)
            {
                value = T_SETUP_TYPE.RFC_S_FEEDBACK;
            }
            if (value != _setupType)
            {
                _setupType = value;
                SetControls();
            }
        }
    }

    /// <summary>
    /// Detaching from the old parameter stops status changes on a parameter no longer shown from
    /// reaching this control.
    /// </summary>
    private static void OnDriveStatusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is AutoTuneControl autoTuneControl)
        {
            IParameter oldParameter = e.OldValue as IParameter;
            if (oldParameter != null)
            {
                oldParameter.PropertyChanged -= autoTuneControl.OnDriveStatusChanged;
            }
            IParameter newParameter = e.NewValue as IParameter;
            if (newParameter != null)
            {
                newParameter.PropertyChanged += autoTuneControl.OnDriveStatusChanged;
            }
        }
    }

    /// <summary>
    /// Acts only when the new value is an AutoTuneMode.
    /// </summary>
    private static void OnAutoTuneModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is AutoTuneControl ctrl && e.NewValue is AutoTuneMode autoTuneMode)
        {
            ctrl.SetHelp(autoTuneMode);
            ctrl.PopulateStrings(autoTuneMode);
        }
    }

    /// <summary>
    /// The old device's status subscription is dropped first, because ClearParameters nulls
    /// DriveStatus and the property callback detaches the handler. The workspace drive is then
    /// located before BasicSetup, since SetControlModeAndOverlay reads it.
    /// </summary>
    protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
    {
        if (oldDevice != null)
        {
            ClearParameters();
        }
        if (newDevice != null)
        {
            IWorkspaceDrive workspaceDrive = SystemInstances.GetInstance<IWorkspaceDriveLocator>()?.GetWorkspaceDrive(newDevice);
            if (workspaceDrive != null)
            {
                WorkspaceDrive = workspaceDrive;
            }
            BasicSetup();
        }
        return base.OnDeviceChanged(oldDevice, newDevice);
    }

    /// <summary>
    /// The order matters. Parameters are fetched first, then the setup type is recomputed, which
    /// may reset the selection to index 1. The type list is reloaded, the brake question is
    /// evaluated against the new setup type, and finally the control mode and overlay are set.
    /// Preselection is not rerun here.
    /// </summary>
    public override Task OnDriveModeChanged()
    {
        GetParameters(base.Device);
        UpdateSetupType();
        DetermineAutotuneModes(base.Device);
        SetMechanicalBrakeQuestionVisibility();
        SetControlModeAndOverlay();
        return base.OnDriveModeChanged();
    }

    private void UpdateSetupType()
    {
        if (base.Device != null)
        {
            // The mode value is cast to int and then to DriveModes. Modes other than OpenLoop,
            // RFCS and RFCA fall to NOT_SPECIFIED, which the setter stores as RFC_S_FEEDBACK.
            switch ((DriveModes)(int)Device.Mode.Value)
            {
            case DriveModes.OpenLoop:
                SetupType = T_SETUP_TYPE.OPEN_LOOP;
                break;
            case DriveModes.RFCS:
                SetupType = T_SETUP_TYPE.RFC_S_FEEDBACK;
                break;
            case DriveModes.RFCA:
                SetupType = T_SETUP_TYPE.RFC_A_FEEDBACK;
                break;
            default:
                SetupType = T_SETUP_TYPE.NOT_SPECIFIED;
                break;
            }
        }
    }

    /// <summary>
    /// Both selection handlers are detached while SelectedIndex is forced to 1, so this reset
    /// neither marks the combo box as user-set nor recomputes the brake question. The brake flag is
    /// cleared, the status alert collapsed and the button text reset before the handlers return.
    /// </summary>
    private void SetControls()
    {
        comboBoxAutotuneType.SelectionChanged -= ComboBoxAutotuneType_SelectionChanged;
        comboBoxAutotuneType.SelectionChanged -= ComboBoxAutotuneType_SelectionChanged_User;
        comboBoxAutotuneType.SelectedIndex = 1;
        ShowMechanicalBrakeActive = false;
        autotuneStatusDisplay.Visibility = Visibility.Collapsed;
        buttonStartStop.Content = FenveZa.Setup.Controls.Tuning.Properties.SR.START_AUTOTUNE;
        comboBoxAutotuneType.SelectionChanged += ComboBoxAutotuneType_SelectionChanged;
        comboBoxAutotuneType.SelectionChanged += ComboBoxAutotuneType_SelectionChanged_User;
    }

    private void ComboBoxAutotuneType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        SetMechanicalBrakeQuestionVisibility();
    }

    /// <summary>
    /// Only RFC_S setups touch the flag, showing the brake question when index 2 is selected. Other
    /// setup types keep the false value SetControls left.
    /// </summary>
    private void SetMechanicalBrakeQuestionVisibility()
    {
        if (_setupType == T_SETUP_TYPE.RFC_S_FEEDBACK || _setupType == T_SETUP_TYPE.RFC_S_SENSORLESS)
        {
            ShowMechanicalBrakeActive = comboBoxAutotuneType.SelectedIndex == 2;
        }
    }

    /// <summary>
    /// Fires for any selection change while attached, so code that changes the selection
    /// programmatically detaches it first.
    /// </summary>
    private void ComboBoxAutotuneType_SelectionChanged_User(object sender, SelectionChangedEventArgs e)
    {
        _userSetCombobox = true;
    }

    /// <summary>
    /// With no argument, the control's current device is used. The type list is loaded before
    /// preselection chooses an index, and parameters are fetched before the overlay logic runs.
    /// </summary>
    private void BasicSetup(IDevice device = null)
    {
        if (device == null)
        {
            device = base.Device;
        }
        if (device != null)
        {
            SetHelp(AutoTuneMode);
            DetermineAutotuneModes(device);
            DetermineAutotunePreselection(device);
            GetParameters(device);
            SetControlModeAndOverlay();
        }
    }

    private void ClearParameters()
    {
        DriveStatus = null;
    }

    /// <summary>
    /// Runs only while the control has a device, and looks the parameters up by name on the device
    /// passed in. Assigning DriveStatus here also raises the enabled and warning notifications.
    /// </summary>
    private void GetParameters(IDevice device)
    {
        if (base.Device != null)
        {
            DriveStatus = device.Parameter("DriveStatus");
            MotorLoadInertia = device.Parameter("MotorLoadInertia");
            MechanicalLoadTestLevel = device.Parameter("MechanicalLoadTestLevel");
        }
    }

    /// <summary>
    /// ControlMode is nulled first so its handler is detached. Only drive modes 1 and 5 pick a
    /// control-mode parameter: families 1 and 3 read ControlMode, and others read
    /// OpenLoopControlMode. With one, an EncoderNameplateOverlay is swapped for the pass overlay
    /// and the pass flag recomputed; without one, a pass overlay is swapped back to the default.
    /// Any other overlay is left as it is.
    /// </summary>
    private void SetControlModeAndOverlay()
    {
        ControlMode = null;
        if (WorkspaceDrive.Device.Mode.Value == 1L || WorkspaceDrive.Device.Mode.Value == 5L)
        {
            switch (WorkspaceDrive.Device.Classifier.Family.Value)
            {
            case 1:
            case 3:
                ControlMode = WorkspaceDrive.Device.Parameter("ControlMode");
                break;
            default:
                ControlMode = WorkspaceDrive.Device.Parameter("OpenLoopControlMode");
                break;
            }
        }
        if (ControlMode != null)
        {
            if (base.Overlay is EncoderNameplateOverlay)
            {
                base.Overlay = PassOpenLoopOverlay;
            }
            OpenLoopCanPassAutotune = NoAutotuneControlMode(_controlMode);
        }
        else if (base.Overlay is PassSetupStepOverlay)
        {
            base.Overlay = _defaultOverlay;
        }
    }

    /// <summary>
    /// The overlay becomes active whenever OpenLoopCanPassAutotune is true, and its next command is
    /// routed to this control's NextCommand.
    /// </summary>
    private CTOverlay CreatePassOpenLoopOverlay()
    {
        PassSetupStepOverlay ctrl = new PassSetupStepOverlay
        {
            Text = FenveZa.Setup.Controls.Tuning.Properties.SR.AutotunePassOpenLoopMsg
        };
        SetBindingOnControl(ref ctrl, "OpenLoopCanPassAutotune", CTOverlay.IsOverlayActiveProperty);
        SetBindingOnControl(ref ctrl, "NextCommand", PassSetupStepOverlay.NextCommandProperty);
        return ctrl;
    }

    /// <summary>
    /// Binds the named property of this control to targetDp on ctrl, two-way, and updates on every
    /// property change.
    /// </summary>
    private void SetBindingOnControl<T>(ref T ctrl, string sourceProperty, DependencyProperty targetDp) where T : Control
    {
        Binding bindingBase = new Binding(sourceProperty)
        {
            Source = this,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            Mode = BindingMode.TwoWay
        };
        ctrl.SetBinding(targetDp, bindingBase);
    }

    /// <summary>
    /// Tells listeners the in-progress state may have changed and refreshes AutotuneEnabled.
    /// </summary>
    private void AutoTuneStateChanged()
    {
        if (AutoTuneInProgressChanged != null)
        {
            AutoTuneInProgressChanged(this, EventArgs.Empty);
        }
        OnPropertyChanged("AutotuneEnabled");
    }

    private void SetInProgress(string message)
    {
        autotuneStatusDisplay.Kind = Alert.AlertKind.InProgress;
        autotuneStatusDisplay.MessageText = message;
        autotuneStatusDisplay.Visibility = Visibility.Visible;
    }

    private void SetInfo(string message)
    {
        autotuneStatusDisplay.Kind = Alert.AlertKind.Info;
        autotuneStatusDisplay.MessageText = message;
        autotuneStatusDisplay.Visibility = Visibility.Visible;
    }

    private void SetWarning(string message)
    {
        autotuneStatusDisplay.Kind = Alert.AlertKind.Warning;
        autotuneStatusDisplay.MessageText = message;
        autotuneStatusDisplay.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Besides hiding the alert, it resets the kind to Info and clears the text, so a later Visible
    /// shows nothing stale.
    /// </summary>
    private void HidePanel()
    {
        autotuneStatusDisplay.Visibility = Visibility.Hidden;
        autotuneStatusDisplay.Kind = Alert.AlertKind.Info;
        autotuneStatusDisplay.MessageText = "";
    }

    /// <summary>
    /// Each tuned value whose parameter exists and reads with an OK status is marked
    /// ModifiedByUser. Missing parameters, failed reads and a null AutoTunedValues are skipped. The
    /// state-change event is raised even when no device is set.
    /// </summary>
    private void SetCompleteOK(string message)
    {
        TuningSettingsEnabled = true;
        autotuneStatusDisplay.Kind = Alert.AlertKind.Success;
        autotuneStatusDisplay.MessageText = message;
        autotuneStatusDisplay.Visibility = Visibility.Visible;
        if (base.Device != null)
        {
            IEnumerable<ParameterNumberAndValue> autoTunedValues = _autoTune.AutoTunedValues;
            List<IParameter> list = new List<IParameter>();
            if (autoTunedValues != null)
            {
                foreach (ParameterNumberAndValue item in autoTunedValues)
                {
                    IParameter parameter = base.Device.Parameter(item.Id.Menu, item.Id.Parameter);
                    if (parameter != null && parameter.GetValue().StatusOk)
                    {
                        parameter.ModifiedByUser = true;
                        list.Add(parameter);
                    }
                }
            }
            autoTunedResultsPanel.Visibility = Visibility.Visible;
            buttonStartStop.Content = FenveZa.Setup.Controls.Tuning.Properties.SR.START_AUTOTUNE;
        }
        AutoTuneStateChanged();
    }

    /// <summary>
    /// With a device, the error alert is shown and status monitoring restarts; stopping first keeps
    /// the handler from being attached twice. The alert then clears once the drive is healthy.
    /// Without a device, only the settings are re-enabled.
    /// </summary>
    private void SetCompleteFail(string message)
    {
        TuningSettingsEnabled = true;
        if (base.Device != null)
        {
            IDriveProxy deviceProxy = DeviceServices.GetDeviceProxy<IDriveProxy>(base.Device);
            autotuneStatusDisplay.Kind = Alert.AlertKind.Error;
            autotuneStatusDisplay.MessageText = message;
            autotuneStatusDisplay.Visibility = Visibility.Visible;
            buttonStartStop.Content = FenveZa.Setup.Controls.Tuning.Properties.SR.START_AUTOTUNE;
            if (base.Device != null)
            {
                StopStatusMonitoring();
                MonitorStatus();
            }
            AutoTuneStateChanged();
        }
    }

    /// <summary>
    /// The handler is removed from any earlier drive-state parameter before the proxy's state is
    /// fetched. Monitoring is then switched on with this control as owner.
    /// </summary>
    private void MonitorStatus()
    {
        if (base.Device != null)
        {
            IDriveProxy deviceProxy = DeviceServices.GetDeviceProxy<IDriveProxy>(base.Device);
            if (_driveStatus != null)
            {
                _driveStatus.PropertyChanged -= DriveStatus_PropertyChanged;
            }
            _driveStatus = deviceProxy.GetDriveState();
            _driveStatus.SetMonitoring(this, monitoringOn: true);
            _driveStatus.PropertyChanged += DriveStatus_PropertyChanged;
        }
    }

    /// <summary>
    /// Hides the panel and stops monitoring once no tune is running, the connection is Connected
    /// and the state is not TripActive. While the drive stays tripped, the error alert remains.
    /// </summary>
    private void DriveStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (!AutotuneInProgress && DeviceHasHealthyConnection() && _driveStatus?.Value != TripActive)
        {
            HidePanel();
            StopStatusMonitoring();
        }
    }

    /// <summary>
    /// Healthy means the device's value provider is an IConnection whose status is Connected. Any
    /// other provider, or no device, gives false.
    /// </summary>
    private bool DeviceHasHealthyConnection()
    {
        if (base.Device != null && base.Device.ValueProvider is IConnection connection)
        {
            return connection.Status == ConnectionStatus.Connected;
        }
        return false;
    }

    /// <summary>
    /// The field keeps its reference, so a later MonitorStatus can detach again; removing a handler
    /// that is not attached is a no-op in .NET.
    /// </summary>
    private void StopStatusMonitoring()
    {
        if (_driveStatus != null)
        {
            _driveStatus.SetMonitoring(this, monitoringOn: false);
            _driveStatus.PropertyChanged -= DriveStatus_PropertyChanged;
        }
    }

    /// <summary>
    /// Handling is queued with BeginInvoke on the status display's dispatcher, so the UI changes
    /// run there asynchronously. Waiting and progress statuses update the alert only. Terminal
    /// statuses, including cancellation, go through SetCompleteOK or SetCompleteFail and re-enable
    /// the settings. Unlisted statuses leave the display unchanged.
    /// </summary>
    private void AutoTuneStatusAutoTuneStatusEvent(object sender, AutoTuneStatusArgs e)
    {
        autotuneStatusDisplay.Dispatcher.BeginInvoke((Action)delegate
        {
            switch (e.Status)
            {
            case T_AUTOTUNE_STATUS.E_INVALID_INPUT_ARGUMENT:
                SetCompleteFail(FenveZa.Setup.Controls.Tuning.Properties.SR.AUTOTUNE_CONTROL_CONSTRUCTOR_ARGUMENTS_INVALID);
                break;
            case T_AUTOTUNE_STATUS.E_UPDATING:
                SetInfo(FenveZa.Setup.Controls.Tuning.Properties.SR.AUTOTUNE_INITIATED);
                break;
            case T_AUTOTUNE_STATUS.E_RUN_ENABLE:
                SetInfo(FenveZa.Setup.Controls.Tuning.Properties.SR.WAITING_FOR_RUN_PERMIT_ENABLE);
                break;
            case T_AUTOTUNE_STATUS.E_IN_PROGRESS:
                SetInProgress(FenveZa.Setup.Controls.Tuning.Properties.SR.AUTOTUNE_IN_PROGRESS);
                break;
            case T_AUTOTUNE_STATUS.E_DRIVE_DISABLE:
                SetInfo(FenveZa.Setup.Controls.Tuning.Properties.SR.WAITING_FOR_DRIVE_TO_BE_INACTIVE);
                break;
            case T_AUTOTUNE_STATUS.E_DRIVE_ENABLE:
                SetInProgress(FenveZa.Setup.Controls.Tuning.Properties.SR.WAITING_FOR_DRIVE_HARDWARE_ENABLE);
                break;
            case T_AUTOTUNE_STATUS.E_STOPPING_USER_PROGRAM:
                SetInfo(FenveZa.Setup.Controls.Tuning.Properties.SR.WAITING_FOR_AUTOTUNE_TO_START);
                break;
            case T_AUTOTUNE_STATUS.E_UNABLE_TO_COMPLETE_FIXED_BOOST:
                SetCompleteFail(FenveZa.Setup.Controls.Tuning.Properties.SR.UNABLE_TO_GET_CONTROL_OF_DRIVE);
                break;
            case T_AUTOTUNE_STATUS.E_TIMEOUT:
                SetCompleteFail(FenveZa.Setup.Controls.Tuning.Properties.SR.DRIVE_MUST_BE_HEALTHY_TO_AUTOTUNE);
                break;
            case T_AUTOTUNE_STATUS.E_COMMS_FAILURE:
                SetCompleteFail(FenveZa.Setup.Controls.Tuning.Properties.SR.UNABLE_TO_COMMUNICATE_WITH_DRIVE);
                break;
            case T_AUTOTUNE_STATUS.E_STOP_USER_PROGRAM:
                SetCompleteFail(FenveZa.Setup.Controls.Tuning.Properties.SR.UNABLE_TO_STOP_USER_PROGRAM);
                break;
            case T_AUTOTUNE_STATUS.E_COMPLETE_SUCCESS:
                SetCompleteOK(FenveZa.Setup.Controls.Tuning.Properties.SR.AUTOTUNE_COMPLETED_SUCCESSFULLY);
                break;
            case T_AUTOTUNE_STATUS.E_COMPLETE_FAIL:
                SetCompleteFail(FenveZa.Setup.Controls.Tuning.Properties.SR.AUTOTUNE_FAILED);
                break;
            case T_AUTOTUNE_STATUS.E_CANCELLED:
                SetCompleteFail(FenveZa.Setup.Controls.Tuning.Properties.SR.AUTOTUNE_CANCELLED_BY_USER);
                break;
            case T_AUTOTUNE_STATUS.E_READING_AUTOTUNE_VALUES:
                SetCompleteFail(FenveZa.Setup.Controls.Tuning.Properties.SR.UNABLE_TO_READ_AUTOTUNE_VALUES);
                break;
            }
        });
    }

    /// <summary>
    /// While a tune runs, the click only sets the cancel flag, and the ending arrives later as a
    /// status event. Otherwise the selected name is mapped to a tune type and the status handler
    /// subscribed. Settings are disabled and the affected parameters snapshotted before pre-tune
    /// values are applied and the tune starts.
    /// </summary>
    private void ButtonStartStop_Click(object sender, RoutedEventArgs e)
    {
        if (_autoTune.AutoTuneInProgress)
        {
            _autoTune.Cancel = true;
        }
        else
        {
            T_AUTOTUNE t_AUTOTUNE = DetermineAutotuneType(comboBoxAutotuneType.SelectionBoxItem);
            _autoTune.Cancel = false;
            if (base.Device != null)
            {
                IAutoTuneProxy deviceProxy = DeviceServices.GetDeviceProxy<IAutoTuneProxy>(base.Device);
                deviceProxy.AutoTuneStatusChanged += AutoTuneStatusAutoTuneStatusEvent;
                TuningSettingsEnabled = false;
                CachePreTuneValues(deviceProxy, t_AUTOTUNE);
                MotorNoiseAndDynamicsControl.ApplyPreTuneValues();
                // The brake argument is the negation of the check box when it has a value, so
                // checked passes false. An indeterminate check box passes true only for the two
                // inertia tune types.
                _autoTune.PerformTune(deviceProxy, t_AUTOTUNE, radioButtonForwards.IsChecked == true, radioButtonUsePreset.IsChecked == true, !checkBoxMechanicalBrakeActive.IsChecked ?? (t_AUTOTUNE == T_AUTOTUNE.INERTIA_LOAD_MOMENT_OF_INERTIA || t_AUTOTUNE == T_AUTOTUNE.INERTIA_INERTIA_ESTIMATE), true);
                buttonStartStop.Content = FenveZa.Setup.Controls.Tuning.Properties.SR.CANCEL_AUTOTUNE;
                autoTunedResultsPanel.Visibility = Visibility.Collapsed;
                autotuneStatusDisplay.Kind = Alert.AlertKind.InProgress;
                autotuneStatusDisplay.MessageText = FenveZa.Setup.Controls.Tuning.Properties.SR.PREPARING_TO_AUTOTUNE;
                autotuneStatusDisplay.Visibility = Visibility.Visible;
            }
        }
        // Raised on both branches, so listeners see both the start and the cancel request.
        AutoTuneStateChanged();
    }

    /// <summary>
    /// Builds a fresh collection with one AutotunedParameter per parameter the proxy lists for this
    /// tune type. It replaces AutoTunedParameters, so the change notification fires.
    /// </summary>
    private void CachePreTuneValues(IAutoTuneProxy autoTuneProxy, T_AUTOTUNE tuneType)
    {
        IEnumerable<ParameterNumber> autotuneParameters = autoTuneProxy.GetAutotuneParameters(tuneType);
        ObservableCollection<AutotunedParameter> observableCollection = new ObservableCollection<AutotunedParameter>();
        foreach (ParameterNumber item in autotuneParameters)
        {
            IParameter parameter = base.Device.Parameter(item.Menu, item.Parameter);
            observableCollection.Add(new AutotunedParameter(parameter));
        }
        AutoTunedParameters = observableCollection;
    }

    /// <summary>
    /// Maps by 1-based position in the proxy's full, unfiltered type list, so filtering the
    /// displayed list does not shift the numbers. For example, with types A, B, C and B selected,
    /// the result is (T_AUTOTUNE)2. Duplicate names resolve to the first match, and no match or no
    /// device gives NOT_SPECIFIED.
    /// </summary>
    private T_AUTOTUNE DetermineAutotuneType(object selectionBoxItem)
    {
        if (base.Device != null)
        {
            IEnumerable<string> autotuneTypes = DeviceServices.GetDeviceProxy<IAutoTuneProxy>(base.Device).GetAutotuneTypes();
            int typeNumber = 0;
            foreach (string item in autotuneTypes)
            {
                typeNumber++;
                if (item == selectionBoxItem.ToString())
                {
                    return (T_AUTOTUNE)typeNumber;
                }
            }
        }
        return T_AUTOTUNE.NOT_SPECIFIED;
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not skip the next entry. Standard removes entries
    /// containing either inertia substring, Inertia keeps only those, and other modes keep
    /// everything. For example, Stationary and Inertia test under Standard leaves Stationary. The
    /// list passed in is changed and returned.
    /// </summary>
    private List<string> FilterTuningModes(List<string> typesList, AutoTuneMode autoTuneMode)
    {
        for (int index = typesList.Count - 1; index >= 0; index--)
        {
            if (typesList[index].Contains("Inertia") || typesList[index].Contains("Intertia"))
            {
                if (autoTuneMode == AutoTuneMode.Standard)
                {
                    typesList.RemoveAt(index);
                }
            }
            else if (autoTuneMode == AutoTuneMode.Inertia)
            {
                typesList.RemoveAt(index);
            }
        }
        return typesList;
    }

    /// <summary>
    /// Standard builds the id from the device family name, or leaves it unchanged with no device.
    /// Other modes leave it as it is.
    /// </summary>
    private void SetHelp(AutoTuneMode newMode)
    {
        switch (newMode)
        {
        case AutoTuneMode.Standard:
            if (base.Device != null)
            {
                AutoTuneTypesHelpId = "autotune-types-" + Device.Classifier.Family.Name;
            }
            break;
        case AutoTuneMode.Inertia:
            AutoTuneTypesHelpId = "inertiatuning-types";
            break;
        }
    }

    /// <summary>
    /// Modes other than Standard and Inertia leave the strings as they are.
    /// </summary>
    private void PopulateStrings(AutoTuneMode newMode)
    {
        switch (newMode)
        {
        case AutoTuneMode.Standard:
            InfoSectionHeader = FenveZa.Setup.Controls.Tuning.Properties.SR.AutoTuneHeader;
            BasicInfoText = FenveZa.Setup.Controls.Tuning.Properties.SR.AutotuneBasicInfo;
            AutoTuneConfigurationHeader = FenveZa.Setup.Controls.Tuning.Properties.SR.AutotuneConfiguration;
            TestSectionHeader = FenveZa.Setup.Controls.Tuning.Properties.SR.AutoTuneTestHeader;
            break;
        case AutoTuneMode.Inertia:
            InfoSectionHeader = FenveZa.Setup.Controls.Tuning.Properties.SR.MotorAndLoadInertiaHeader;
            BasicInfoText = FenveZa.Setup.Controls.Tuning.Properties.SR.MotorAndLoadBasicInfo;
            AutoTuneConfigurationHeader = FenveZa.Setup.Controls.Tuning.Properties.SR.InertiaAutotuneConfiguration;
            TestSectionHeader = FenveZa.Setup.Controls.Tuning.Properties.SR.InertiaAutotuneTestHeader;
            break;
        }
    }

    /// <summary>
    /// Runs on any property change of the status parameter. A TripActive value sets the trip flag,
    /// and the first later non-trip value clears it and hides the panel; for example, 9 followed by
    /// 0 hides it once.
    /// </summary>
    private void OnDriveStatusChanged(object sender, PropertyChangedEventArgs e)
    {
        OnPropertyChanged("AutotuneEnabled");
        OnPropertyChanged("ShowInhibitWarning");
        if (_driveWasTripped && DriveStatus.Value != TripActive)
        {
            _driveWasTripped = false;
            HidePanel();
        }
        else if (DriveStatus.Value == TripActive)
        {
            _driveWasTripped = true;
        }
    }

    /// <summary>
    /// Only Value changes recompute the pass flag.
    /// </summary>
    private void ControlModeOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "Value")
        {
            OpenLoopCanPassAutotune = NoAutotuneControlMode(_controlMode);
        }
    }

    /// <summary>
    /// True for Fixed or Square, or for OlympianFixedTapered on a relevant Olympian. A null
    /// parameter gives false. For example, value 2 gives true and activates the pass overlay.
    /// </summary>
    private bool NoAutotuneControlMode(IParameter controlMode)
    {
        if (controlMode != null && (controlMode.Value == Fixed || controlMode.Value == Square || IsOlympianInFixedTapered(controlMode.Value)))
        {
            return true;
        }
        return false;
    }

    private bool IsOlympianInFixedTapered(PValue controlMode)
    {
        if (IsRelevantOlympian())
        {
            return controlMode == OlympianFixedTapered;
        }
        return false;
    }

    /// <summary>
    /// A missing workspace drive or device gives false.
    /// </summary>
    private bool IsRelevantOlympian()
    {
        return WorkspaceDrive?.Device?.Classifier.IsOneOf(264, 265) ?? false;
    }

    /// <summary>
    /// The overlay is read after InitializeComponent so that the one set up by the markup is kept
    /// as the default.
    /// </summary>
    public AutoTuneControl()
    {
        InitializeComponent();
        _defaultOverlay = base.Overlay;
        _autoTune = new AutoTune();
    }

    /// <summary>
    /// Does nothing when the control has no device, since both steps check for one.
    /// </summary>
    public void Initialise(T_SETUP_TYPE setupType)
    {
        UpdateSetupType();
        BasicSetup();
    }

    public bool AutotuneInProgress => _autoTune.AutoTuneInProgress;

    /// <summary>
    /// Sets the cancel flag only when a tune is running, and always returns true. The UI reset
    /// comes with the later terminal status event.
    /// </summary>
    public bool CancelAutotune()
    {
        if (_autoTune?.AutoTuneInProgress ?? false)
        {
            _autoTune.Cancel = true;
        }
        AutoTuneStateChanged();
        return true;
    }

    /// <summary>
    /// The _User handler is detached while the list is replaced, so the resulting selection change
    /// does not count as a user choice. The list is filtered by the current AutoTuneMode.
    /// </summary>
    public void DetermineAutotuneModes(IDevice device)
    {
        if (device != null)
        {
            IAutoTuneProxy deviceProxy = DeviceServices.GetDeviceProxy<IAutoTuneProxy>(device);
            if (deviceProxy != null)
            {
                comboBoxAutotuneType.SelectionChanged -= ComboBoxAutotuneType_SelectionChanged_User;
                AutotuneTypes = FilterTuningModes(deviceProxy.GetAutotuneTypes().ToList(), AutoTuneMode);
                comboBoxAutotuneType.SelectionChanged += ComboBoxAutotuneType_SelectionChanged_User;
            }
        }
    }

    /// <summary>
    /// Skipped once the user has chosen. Standard maps the recommended type to index 0, 1 or 2, and
    /// inertia mode to 0 or 1; any other recommendation leaves the selection. The brake handler
    /// stays attached, so a preselection can update the brake question.
    /// </summary>
    public void DetermineAutotunePreselection(IDevice device)
    {
        if (!_userSetCombobox && device != null)
        {
            comboBoxAutotuneType.SelectionChanged -= ComboBoxAutotuneType_SelectionChanged_User;
            if (AutoTuneMode == AutoTuneMode.Standard)
            {
                switch (_autoTune.DetermineBestAutotuneType(DeviceServices.GetDeviceProxy<IDriveProxy>(device)))
                {
                case T_AUTOTUNE.ROTATING_STATOR_RESISTANCE:
                    comboBoxAutotuneType.SelectedIndex = 0;
                    break;
                case T_AUTOTUNE.STATIONARY_NORMAL:
                    comboBoxAutotuneType.SelectedIndex = 1;
                    break;
                case T_AUTOTUNE.STATIONARY_REDUCED:
                    comboBoxAutotuneType.SelectedIndex = 2;
                    break;
                }
            }
            else
            {
                switch (_autoTune.DetermineBestInertiaAutotuneType(DeviceServices.GetDeviceProxy<IDriveProxy>(base.Device)))
                {
                case T_AUTOTUNE.INERTIA_LOAD_MOMENT_OF_INERTIA:
                    comboBoxAutotuneType.SelectedIndex = 0;
                    break;
                case T_AUTOTUNE.INERTIA_INERTIA_ESTIMATE:
                    comboBoxAutotuneType.SelectedIndex = 1;
                    break;
                }
            }
            comboBoxAutotuneType.SelectionChanged += ComboBoxAutotuneType_SelectionChanged_User;
        }
    }
}
