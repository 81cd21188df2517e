/*
 * Runs a WPF motor setup view for a connected drive. It tracks whether the motor is stock, custom
 * or manual, keeps a motor selection from a database control in step with the drive's mode, and
 * rebuilds a motor parameters model whenever the selection or the motor type changes.
 * Property-change events from this object and from the database control are routed through
 * name-keyed callback tables, so setting Device, SelectedMotorViewModel, SelectedMotorType or
 * MotorParameters sets off follow-up work. A selection-changing preview either applies a proposed
 * motor directly or shows a mode-change dialog, and the chosen option flows back through
 * UserModeMotorSelection. Commit hooks clamp parameter values to their limits and save the chosen
 * motor to settings, and two commands import and export custom motor XML files as zip archives.
 */
namespace FenveZa.MotorSetup.ViewModels
{
  using Common.Devices;
  using Common.Extensions;
  using Common.Utils;
  using Common.Utils.MVVM.Commands;
  using DeviceSelectionControls.ViewModels;
  using Data;
  using DeviceSelectionControls.Events;
  using DeviceSupport;
  using FenveZa.DeviceSupport.Mechanical;
  using Ionic.Zip;
  using MotorSetup.MotorParameterMacros;
  using MotorSetup.MotorParametersModels;
  using MotorSetup.Models;
  using MotorSetup.Strings;
  using MotorSetup.ThermistorConfiguration.Models;
  using MotorSetup.UserNotifications;
  using NLog;
  using Devices;
  using Mechanical;
  using Mechanical.Feedback;
  using Mechanical.Motors;
  using FenveZa.Parameters;
  using FenveZa.Parameters.Values;
  using FenveZa.Connect.Extensions;
  using Microsoft.Win32;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Threading;

  /// <summary>
  /// Most properties read and write through the base class's Get and Set. The constructor
  /// subscribes to this object's own PropertyChanged event, so the callback tables below react to
  /// the names those setters raise.
  /// </summary>
  public sealed class ExtendedMotorSetupViewModel : ConnectEventfulToolView
  {
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Replaced on every drive mode change. The Sensorless handler is moved from the old instance
    /// to the new one, so only the current model can trigger reapplying motor values.
    /// </summary>
    private IFeedbackModeConfigurationModel _feedbackModeConfigurationModel;
    private ICommand _mismatchDriveAndMotorCommand;
    private ICommand _calculateGainsCommand;
    private MotorParameterMacrosBase _motorParameterMacros;
    /// <summary>
    /// True between OnViewActivated and OnViewDeactivated. Motor values are only pushed into
    /// parameters, and gain notices only shown, while this is set.
    /// </summary>
    private bool _viewIsActivated;
    /// <summary>
    /// Set once the database control's manufacturer or model is edited outside a motor update, or
    /// after a custom motor is saved from manual settings. From then on, manual and custom motors
    /// take their default names from the database control instead of the built-in labels. Nothing
    /// in this class clears it again.
    /// </summary>
    private bool _isUsingCustomName;
    private int _motorParametersSelectedIndex;
    private bool _isStock;
    private bool _isCustom;
    private string _customName;
    /// <summary>
    /// Set by the SelectedMotorType setter when the value actually differs, and cleared in
    /// SelectedMotorChangedCallback. While it is set, CreateManualMotor names the model after the
    /// type description instead of the database control's model.
    /// </summary>
    private bool _motorTypeChanged;
    private bool _includeAutotuneParameters;
    /// <summary>
    /// Parameters that currently carry CachedParameterViewModelChangedHandler. They are kept so the
    /// handler can be detached before a new parameters model is wired up and when the view closes.
    /// </summary>
    private readonly IList<IParameter> _parametersWithChangedHandlers = new List<IParameter>();
    /// <summary>
    /// Launch arguments. They are only read in OnViewInitialised and may be null.
    /// </summary>
    private readonly IDictionary<string, object> _arguments;
    /// <summary>
    /// When true, a proposed motor is always applied with the drive's current mode, and the
    /// mode-change dialog is never shown.
    /// </summary>
    private bool _disableModeChangeDialog;
    /// <summary>
    /// Raw ControlMode parameter. It is fetched only for MD_SQR drives and exposed through
    /// ControlModeParameter as a cached wrapper with allowed values that depend on the motor type.
    /// </summary>
    private IParameter _controlModeParameter;

    /// <summary>
    /// Gets the database control view model.
    /// </summary>
    /// <value>The database control view model.</value>
    public MotorDatabaseControlViewModel<MotorSelectionViewModel, MotorViewModel> DatabaseControlViewModel { get; } =
      new MotorDatabaseControlViewModel<MotorSelectionViewModel, MotorViewModel>();

    /// <summary>
    /// OnPropertyChanged looks up each raised property name here and invokes the matching action
    /// with this instance. Names without an entry trigger nothing, so each key must match the
    /// raised name exactly.
    /// </summary>
    private readonly Dictionary<string, Action<ExtendedMotorSetupViewModel>> _propertyChangedCallbacks =
      new Dictionary<string, Action<ExtendedMotorSetupViewModel>>
      {
        { "Device", (instance) => { instance.DeviceChangedCallback(); } },
        { "SelectedMotorViewModel", (instance) => { instance.SelectedMotorChangedCallback(); } },
        { "SelectedMotorType", (instance) => { instance.SelectedMotorTypeChangedCallback(); } },
        { "MotorParameters", (instance) => { instance.MotorParametersViewModelChangedCallback(); } }
      };

    /// <summary>
    /// A change to either name on the database control marks the motor name as user-chosen, unless
    /// a motor update is in progress.
    /// </summary>
    private readonly Dictionary<string, Action<ExtendedMotorSetupViewModel>> _databaseControlPropertyChangedCallbacks =
      new Dictionary<string, Action<ExtendedMotorSetupViewModel>>
    {
      { "Model", (instance) => { instance.NameChangedCallback(); } },
      { "Manufacturer", (instance) => { instance.NameChangedCallback(); } },
    };

    /// <summary>
    /// The change routing is hooked up before any property is set, so later Set calls in
    /// OnViewInitialised already reach the callbacks. Reading the two command properties here
    /// creates the commands and hands them to the notifications.
    /// </summary>
    public ExtendedMotorSetupViewModel(IDictionary<string, object> arguments)
    {
      PropertyChanged += OnPropertyChanged;
      DatabaseControlViewModel.PropertyChanged += DatabaseControlViewModelOnPropertyChanged;
      DatabaseControlViewModel.SelectionViewModel.PropertyChanged += MotorSelectionViewModel_PropertyChanged;
      DriveAndMotorMismatchNotification = new DriveAndMotorMismatchNotificationViewModel(
        this.MismatchDriveAndMotorCommand);
      CalculateGainsNotification = new CalculateGainsNotificationViewModel(this.CalculateGainsCommand);
      // Only stored here; the arguments are interpreted once the view is initialised.
      _arguments = arguments;
    }

    #region Initialisation

    /// <summary>
    /// Order matters here. The motor type from the arguments is set before InitialMotorSelection
    /// runs, so the manual motor that IsManual creates there uses that type. The selection events
    /// are subscribed last.
    /// </summary>
    public override void OnViewInitialised()
    {
      base.OnViewInitialised();

      if (_arguments != null)
      {
        object value;
        // Only a boxed bool is honoured; any other value leaves the dialog enabled.
        if (_arguments.TryGetValue(MotorViewArguments.DisableModeSelection, out value) && value is bool)
        {
          bool disable = (bool)value;
          _disableModeChangeDialog = disable;
        }

        object motorTypeValue;
        if (_arguments.TryGetValue(MotorViewArguments.AutoSelectMotorType, out motorTypeValue))
        {
          // The argument is parsed from its text form, so the enum value, its name or its number
          // as text all work. An unparsable value is ignored, and so is the fix flag.
          if (System.Enum.TryParse(motorTypeValue.ToString(), out MechanicalDeviceType selectedMotorType))
          {
            this.SelectedMotorType = selectedMotorType;
            Log.Info(string.Format("{0} = {1}", MotorViewArguments.AutoSelectMotorType, selectedMotorType));

            object isFixed;
            // The fix flag is only considered after a valid motor type was parsed.
            if (_arguments.TryGetValue(MotorViewArguments.FixSelectMotorType, out isFixed) && isFixed is bool)
            {
              bool itIsFixed = (bool)isFixed;
              this.IsMotorTypeSelectionDisabled = itIsFixed;
            }
          }
        }
      }

      _feedbackModeConfigurationModel = new RfcFeedbackModeConfigurationModel()
      {
        ParameterSource = ParameterSource
      };

      _feedbackModeConfigurationModel.PropertyChanged += FeedbackModeConfigurationModelOnPropertyChanged;

      // Starts hidden; AskUserToConfirmModeChange fills it and shows it.
      ModeChangeWarning = new UserChoiceDialog<ModeMotorSelection> { Visibility = Visibility.Collapsed };

      // Assigning this runs the UserModeMotorSelection setter. The mode equals the drive's current
      // mode, so no dispatcher wait happens, and the restored motor (possibly null) becomes the
      // selected item, unless that mode maps to None.
      UserModeMotorSelection = new ModeMotorSelection
      {
        Mode = (DriveModes)(int)Device.Mode.Value,
        MotorViewModel = InitialMotorSelection()
      };

      // ControlMode handling applies only to drives classified as MD_SQR.
      if (Device.Classifier.IsOneOf(Products.MD_SQR))
      {
        _controlModeParameter = ParameterSource?.Parameter("ControlMode");

        if (this.MotorIsSelected)
        {
          // The cached wrapper is built now only when a motor is already selected. Otherwise it is
          // built after the next motor type change in SelectedMotorChangedCallback.
          CreateCachedControlModeParameter();
        }
      }

      // These subscriptions come after the initial selection, so restoring that selection neither
      // runs the preview logic nor raises AddingMotorToDatabase.
      DatabaseControlViewModel.SelectionViewModel.AddingEntityToDatabase += MotorSelectionViewModel_AddingEntityToDatabase;
      DatabaseControlViewModel.SelectionViewModel.SelectionChangingPreview += MotorSelectionViewModel_SelectionChangingPreview;

      // When exactly one motor type is compatible, it is selected automatically.
      if (MotorTypes.Count() == 1)
      {
        SelectedMotorType = MotorTypes.First().Key;
      }

      // MotorParameters is still null here if no motor has been created.
      MotorParameters?.RefreshParameterSource();
    }

    /// <summary>
    /// Set from the fix flag in the launch arguments.
    /// </summary>
    public bool IsMotorTypeSelectionDisabled { get; private set; }

    public IParameter ControlModeParameter
    {
      get { return Get<IParameter>(); }
      set { Set(value); }
    }

    /// <summary>
    /// Setting either IsStock or IsCustom makes the other its opposite, mirrors the choice to the
    /// selection view model, clears the parameters model and marks no motor as selected. All of
    /// this happens even when the value is unchanged.
    /// </summary>
    public bool IsStock
    {
      get { return _isStock; }

      set
      {
        if (_isStock != value)
        {
          _isStock = value;
        }

        _isCustom = !_isStock;

        DatabaseControlViewModel.SelectionViewModel.IsStock = _isStock;
        RaisePropertyChanged("IsStock");
        RaisePropertyChanged("IsCustom");
        RaisePropertyChanged("IsManual");

        MotorParameters = null;
        MotorIsSelected = false;
      }
    }

    /// <summary>
    /// Mirror image of IsStock: IsStock becomes the opposite of the value assigned here.
    /// </summary>
    public bool IsCustom
    {
      get { return _isCustom; }

      set
      {
        if (_isCustom != value)
        {
          _isCustom = value;
        }

        _isStock = !_isCustom;

        DatabaseControlViewModel.SelectionViewModel.IsCustom = _isCustom;
        RaisePropertyChanged("IsStock");
        RaisePropertyChanged("IsCustom");
        RaisePropertyChanged("IsManual");

        MotorParameters = null;
        MotorIsSelected = false;
      }
    }

    /// <summary>
    /// Derived rather than stored: true when both flags are false. The assigned value is never
    /// read, and any assignment clears both flags.
    /// </summary>
    public bool IsManual
    {
      get { return !IsCustom && !IsStock; }

      set
      {
        if (_isCustom || _isStock)
        {
          _isCustom = false;
          _isStock = false;
        }

        DatabaseControlViewModel.SelectionViewModel.IsManual = !IsCustom && !IsStock;
        RaisePropertyChanged("IsStock");
        RaisePropertyChanged("IsCustom");
        RaisePropertyChanged("IsManual");

        // When no motor is selected but a type is chosen, a manual motor of that type is created
        // and selected, which also replaces MotorParameters.
        if (!MotorIsSelected && SelectedMotorType != MechanicalDeviceType.None)
        {
          DatabaseControlViewModel.SelectionViewModel.SelectedMotor = CreateManualMotor(this.SelectedMotorType);
        }
      }
    }

    /// <summary>
    /// Stored trimmed, so a name made only of spaces becomes empty and
    /// CreateCustomMotorFromManualSettings ignores it.
    /// </summary>
    public string CustomMotorNameFromManual
    {
      get { return _customName; }

      set
      {
        _customName = value.Trim();
        this.OnPropertyChanged(nameof(CustomMotorNameFromManual));
      }
    }

    /// <summary>
    /// Passed to CreateNewCustomMotorForCurrentDrive when a custom motor is saved from manual
    /// settings.
    /// </summary>
    public bool IncludeAutotuneParameters
    {
      get { return _includeAutotuneParameters; }
      set
      {
        if (value != _includeAutotuneParameters)
        {
          _includeAutotuneParameters = value;
          this.OnPropertyChanged(nameof(IncludeAutotuneParameters));
        }
      }
    }

    /// <summary>
    /// Saves the current manual settings as a new database entry with a user-given name. Example:
    /// the name "Tank Pump" sets Manufacturer to "Tank Pump" and Model to the type's Description
    /// text. CreateCustomMotor then receives an empty model and, because custom naming is on, takes
    /// the model from the database control. The names are reset afterwards for the next manual
    /// edit.
    /// </summary>
    public void CreateCustomMotorFromManualSettings()
    {
      if (IsManual && !string.IsNullOrEmpty(CustomMotorNameFromManual))
      {
        // Set directly, because the name assignments below only set it through NameChangedCallback
        // when no motor update is running.
        this._isUsingCustomName = true;

        this.DatabaseControlViewModel.Manufacturer = CustomMotorNameFromManual;
        this.DatabaseControlViewModel.Model = ExtendedMotorTypeDescription(this.SelectedMotorType);
        IMotor newCustomMotor = CreateCustomMotor(this.SelectedMotorType, CustomMotorNameFromManual, string.Empty, this.IncludeAutotuneParameters);
        this.DatabaseControlViewModel.SelectionViewModel.AddDatabaseEntry(newCustomMotor,
          $"{newCustomMotor.Manufacturer} {newCustomMotor.Model}");
        // Goes through the setter, so the cleared name also raises change notification.
        CustomMotorNameFromManual = "";
        this.DatabaseControlViewModel.Manufacturer = "Manual";
        this.DatabaseControlViewModel.Model = ExtendedMotorTypeDescription(this.SelectedMotorType);
      }
    }

    public Visibility MotorSelectorVisibility
    {
      get { return Get<Visibility>(); }
      set { Set(value); }
    }

    /// <summary>
    /// A proxy for the selection view model's SelectedItem. Assigning the same item is skipped. Its
    /// change notice is raised from MotorSelectionViewModel_PropertyChanged.
    /// </summary>
    public MotorViewModel SelectedMotorViewModel
    {
      get { return this.DatabaseControlViewModel.SelectionViewModel.SelectedItem; }
      set
      {
        if (value != SelectedMotorViewModel)
        {
          this.DatabaseControlViewModel.SelectionViewModel.SelectedItem = value;
        }
      }
    }

    public IMotor SelectedMotor => this.SelectedMotorViewModel?.Motor;

    /// <summary>
    /// False when no motor is selected, and false when the motor has no unique identifier.
    /// </summary>
    public bool SelectedMotorHasUid => SelectedMotor?.UniqueIdentifier != null;

    /// <summary>
    /// Every assignment pushes the type into the selection view model's entry filter, but
    /// _motorTypeChanged is only set when the value differs from the current one.
    /// </summary>
    public MechanicalDeviceType SelectedMotorType
    {
      get { return Get<MechanicalDeviceType>(); }
      set
      {
        if (this.SelectedMotorType != value)
        {
          _motorTypeChanged = true;
        }

        this.DatabaseControlViewModel.SelectionViewModel.FilterByEntryType = value;
        Set(value);
      }
    }

    /// <summary>
    /// Recomputed on each read. Compatible types are paired with their descriptions and sorted by
    /// description, so the list order is alphabetical, not enum order.
    /// </summary>
    public IEnumerable<KeyValuePair<MechanicalDeviceType, string>> MotorTypes =>
      DriveMotorCompatibilityAdvice.CompatibleMotorTypes(Device.UnderlyingDevice)
        .Select(value => new KeyValuePair<MechanicalDeviceType, string>(value, value.GetDescription()))
        .OrderBy(pair => pair.Value).ToList();

    public bool MotorIsSelected
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public bool SelectingExistingMotor
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public UserChoiceDialog<ModeMotorSelection> ModeChangeWarning
    {
      get { return Get<UserChoiceDialog<ModeMotorSelection>>(); }
      private set { Set(value); }
    }

    /// <summary>
    /// Replacing this runs MotorParametersViewModelChangedCallback, which syncs SelectedMotorType
    /// and moves the value handlers onto the new parameters.
    /// </summary>
    public MotorParametersModel MotorParameters
    {
      get { return Get<MotorParametersModel>(); }
      private set { Set(value); }
    }

    /// <summary>
    /// Raises change notification on every assignment, so AssignMotorParameters can restore the
    /// index it captured before swapping models.
    /// </summary>
    public int MotorParametersSelectedIndex
    {
      get { return _motorParametersSelectedIndex; }
      set
      {
        _motorParametersSelectedIndex = value;
        RaisePropertyChanged(nameof(MotorParametersSelectedIndex));
      }
    }

    public ThermistorConfigurationViewModel ThermistorConfiguration
    {
      get { return Get<ThermistorConfigurationViewModel>(); }
      set { Set(value); }
    }

    public IEncoderMotorFeedback FeedbackDevice
    {
      get { return Get<IEncoderMotorFeedback>(); }
      set { Set(value); }
    }

    /// <summary>
    /// True while a motor switch or a bulk parameter refresh is running. Name edits and Sensorless
    /// changes made during this window are ignored.
    /// </summary>
    public bool IsUpdatingMotor
    {
      get { return Get<bool>(); }
      private set { Set(value); }
    }

    /// <summary>
    /// Set while this view requests a drive mode change, so OnDriveModeChanged keeps the current
    /// motor instead of resetting. It is cleared when the mode change is handled or when SetMode
    /// fails.
    /// </summary>
    public bool UserIsChangingDriveMode
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public bool UserIsChangingManualConfiguration
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    /// <summary>
    /// Once an Updating state sets this, it stays true until OnDriveModeChanged clears it, because
    /// the handler only ever ORs true into it.
    /// </summary>
    public bool DriveIsReconfiguring
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public DriveAndMotorMismatchNotificationViewModel DriveAndMotorMismatchNotification { get; }

    public CalculateGainsNotificationViewModel CalculateGainsNotification { get; }

    public RefreshParametersNotificationViewModel RefreshParametersNotification { get; }

    /// <summary>
    /// Created on first use and cached; the constructor reads both command properties.
    /// </summary>
    private ICommand MismatchDriveAndMotorCommand => _mismatchDriveAndMotorCommand ?? (_mismatchDriveAndMotorCommand = new DelegateCommand(MismatchDriveAndMotorCommandImp, () => true));

    private ICommand CalculateGainsCommand => _calculateGainsCommand ?? (_calculateGainsCommand = new DelegateCommand(CalculateGainsCommandImp, () => true));

    /// <summary>
    /// Gets or sets the drive mode and motor selection.
    /// </summary>
    /// <value>The drive mode and motor selection.</value>
    public ModeMotorSelection UserModeMotorSelection
    {
      get { return Get<ModeMotorSelection>(); }

      // Applies a mode-and-motor choice, including any option picked in the mode-change dialog. A
      // choice with Mode None is the dialog's cancel option. It is not stored; instead it realigns
      // the motor type with the still-selected motor, or re-runs the mode-changed handling when no
      // motor is selected. Any other choice is stored, and its motor becomes the selected item,
      // which sets off SelectedMotorChangedCallback and the drive mode switch.
      set
      {
        // A null value or a mode that differs from the drive's current mode causes the wait below.
        // An empty action invoked at Background priority returns only after dispatcher work queued
        // at higher priority has run.
        if ((DriveModes)(int)Device.Mode.Value != value?.Mode)
        {
          // Need to wait for the longest reasonable time as the caller may have re-loaded the parameters immediately afterwards.
          Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
        }

        if (value == null)
        {
          return;
        }

        // Every non-null choice closes the dialog and shows the motor selector again.
        ModeChangeWarning.Visibility = Visibility.Collapsed;
        MotorSelectorVisibility = Visibility.Visible;

        if (value.Mode == DriveModes.None)
        {
          if (this.MotorIsSelected)
          {
            UpdateSelectedMotorTypeToMatchSelectedMotor();
          }
          else
          {
            OnDriveModeChanged();
          }

          return;
        }

        Set(value);
        // Reads the stored value back, so the motor comes from the choice just set.
        this.SelectedMotorViewModel = UserModeMotorSelection?.MotorViewModel;
      }
    }

    /// <summary>
    /// True from OnDataCommitting until OnDataCommitted. Sensorless changes during a commit do not
    /// reapply motor values.
    /// </summary>
    private bool IsCommitting { get; set; }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Forwarded from the selection view model, with this view model as the sender.
    /// </summary>
    public event AddingEntityToDatabaseHandler AddingMotorToDatabase;

    /// <summary>
    /// Runs on Device changes. It points the selection view model at the new device and rebuilds
    /// the parameter-name macros used for gain calculation and parameter lookups. A null device
    /// leaves the previous macros in place.
    /// </summary>
    private void DeviceChangedCallback()
    {
      if (Device == null)
      {
        return;
      }

      this.DatabaseControlViewModel.SelectionViewModel.ConnectDevice = Device;
      _motorParameterMacros = new MotorOneParameterMacros(Device.UnderlyingDevice);

    }

    /// <summary>
    /// Resolves a drive and motor mismatch. Cached parameters are re-read, the selected motor is
    /// saved, and the notice is hidden only if the motor now matches the parameter source.
    /// </summary>
    private void MismatchDriveAndMotorCommandImp()
    {
      RefreshParameterValues();
      SaveSelectedMotor();

      if (DatabaseControlViewModel.SelectionViewModel.SelectedMotor.EntryMatches(ParameterSource))
      {
        DriveAndMotorMismatchNotification.Hide();
      }
    }

    /// <summary>
    /// Recomputes current-loop gains from a temporary custom motor of the current type with
    /// placeholder names. Building that motor also replaces MotorParameters, so Kp and Ki are
    /// looked up in the new model afterwards. Each gain is written only when its parameter exists
    /// and the calculation produced a value.
    /// </summary>
    private void CalculateGainsCommandImp()
    {
      var result = CreateCustomMotor(this.SelectedMotorType, " ", " ", false);

      DeviceSupportProvider.MechanicalDeviceProvider.CalculateCurrentGains(Device.UnderlyingDevice, result, out var kp,
        out var ki);

      var stableOnlyKpParameter = MotorParameters.MotorParameters
        .FirstOrDefault(p => string.Equals(p.Name, _motorParameterMacros.CurrentControllerKpParameterName));
      var stableOnlyKiParameter = MotorParameters.MotorParameters
        .FirstOrDefault(p => string.Equals(p.Name, _motorParameterMacros.CurrentControllerKiParameterName));

      if (stableOnlyKpParameter != null && kp.HasValue)
      {
        stableOnlyKpParameter.SetValue(new PValue(kp.Value));
      }

      if (stableOnlyKiParameter != null && ki.HasValue)
      {
        stableOnlyKiParameter.SetValue(new PValue(ki.Value));
      }

      CalculateGainsNotification.Hide();
    }

    /// <summary>
    /// True only for a selected motor that is not new; no motor gives false.
    /// </summary>
    private bool MotorWasSelectedFromDatabase => this.SelectedMotor?.IsNew == false;

    /// <summary>
    /// Rebuilds state for a newly selected motor. Pending edits are undone, and the drive is asked
    /// to switch to the chosen mode if it differs. For MD_SQR drives staying in the same mode,
    /// ControlMode is forced into a range that suits the motor type instead. A fresh parameters
    /// model is then assigned, the thermistor view is recreated if absent, and motor values are
    /// pushed only while the view is active. IsUpdatingMotor brackets the work so the name and
    /// Sensorless callbacks stay quiet.
    /// </summary>
    private void SelectedMotorChangedCallback()
    {
      // Computed before the device check, so MotorIsSelected follows the selection even without a
      // device.
      this.MotorIsSelected = DatabaseControlViewModel.SelectionViewModel?.SelectedItem != null;

      if (Device == null)
      {
        return;
      }

      // After a type change, the ControlMode wrapper is rebuilt with the new allowed values. The
      // thermistor view is dropped so it is recreated below.
      if (_motorTypeChanged)
      {
        if (this._controlModeParameter != null && this.Device.Classifier.IsOneOf(Products.MD_SQR))
        {
          CreateCachedControlModeParameter();
        }

        _motorTypeChanged = false;
        ThermistorConfiguration = null;
      }

      UndoParameterValues();

      IsUpdatingMotor = true;

      // Picks the device mode matching the user's chosen mode. It falls back to the current mode
      // when nothing matches or no choice exists.
      IMode newMode = Device.Modes.FirstOrDefault(
        deviceMode => (DriveModes)(int)deviceMode.Value == UserModeMotorSelection?.Mode) ?? Device.Mode;

      if (Device.Mode.Value != newMode?.Value)
      {
        UserIsChangingDriveMode = true;

        // A failed request clears the flag at once, so OnDriveModeChanged treats any later mode
        // change as coming from outside this view.
        if (!Device.SetMode(newMode, Device.Region))
        {
          UserIsChangingDriveMode = false;
        }
      }
      else if (Device.Classifier.IsOneOf(Products.MD_SQR))
      {
        IParameter controlModeParameter = this.ParameterSource.Parameter("ControlMode");
        if (controlModeParameter != null)
        {
          // SR motors keep ControlMode as it is. BLDC motors keep values from 0 to 5 and otherwise
          // get 2; the three process and asynchronous types always get 8. Example: a BLDC motor
          // with ControlMode 7 is set to 2, and one with 3 is left alone.
          switch (this.SelectedMotor?.Type)
          {
            case MechanicalDeviceType.SrMotor:
              break;
            case MechanicalDeviceType.BLDC:
              if (controlModeParameter.Value < 0 || controlModeParameter.Value > 5)
              {
                controlModeParameter.SetValue(new PValue(2, controlModeParameter.Precision));
              }

              break;
            case MechanicalDeviceType.AsynchronousMotors:
            case MechanicalDeviceType.HybridProcessMotors:
            case MechanicalDeviceType.PMProcessMotors:
              controlModeParameter.SetValue(new PValue(8, controlModeParameter.Precision));
              break;
          }
        }
      }

      // These names are assigned while IsUpdatingMotor is true, so NameChangedCallback does not
      // mark them as user-chosen.
      this.DatabaseControlViewModel.Manufacturer = SelectedMotor?.Manufacturer;
      this.DatabaseControlViewModel.Model = SelectedMotor?.Model;

      MotorParametersModel motorParametersModel =
        MotorParametersFactory.GetMotorParametersModel(
          Device.UnderlyingDevice,
          ParameterSource,
          SelectedMotor,
          _motorParameterMacros);

      AssignMotorParameters(motorParametersModel);

      // Only created when absent, so moving between motors without a type change keeps the
      // existing instance.
      if (ThermistorConfiguration == null)
      {
        ThermistorConfiguration = new ThermistorConfigurationViewModel(new ThermistorConfigurationModel()
        {
          ParameterSource = this.ParameterSource
        });

        // There is no thermistor configuration if it's not valid; kill it so no thermistor stuff shows up in the UI
        if (!ThermistorConfiguration.IsValid)
          ThermistorConfiguration = null;
      }

      // While the view is inactive, parameters keep the values restored by UndoParameterValues.
      if (_viewIsActivated)
      {
        MotorParameters?.SetParameterValuesFromMotor(SelectedMotor);
        MotorParameters?.ValidateMotorParameters();
      }

      IsUpdatingMotor = false;

      // Every handled selection marks the tool as having unsaved changes.
      Modified = true;
    }

    /// <summary>
    /// Wraps the raw ControlMode parameter with allowed values for the selected type. BLDC allows
    /// only 8, the asynchronous, hybrid and PM process types allow 0 to 7, and other types pass
    /// null.
    /// </summary>
    private void CreateCachedControlModeParameter()
    {
      List<long> validValues = null;

      // Defaults to all ControlModes
      switch (this.SelectedMotorType)
      {
        case MechanicalDeviceType.BLDC:
          validValues = new List<long>() { 8 };
          break;
        case MechanicalDeviceType.AsynchronousMotors:
        case MechanicalDeviceType.HybridProcessMotors:
        case MechanicalDeviceType.PMProcessMotors:
          validValues = new List<long>() { 0, 1, 2, 3, 4, 5, 6, 7 };
          break;
      }

      this.ControlModeParameter = new CachedParameterViewModel(this._controlModeParameter, allowedValues: validValues);
    }

    /// <summary>
    /// Writes the selected motor's data into the parameter source. Nothing happens without a
    /// source, a selected item or a motor.
    /// </summary>
    public void ApplyMotorParameters()
    {
      var newMotor = this.DatabaseControlViewModel?.SelectionViewModel.SelectedItem;

      if (this.ParameterSource != null)
        newMotor?.Motor?.ApplyToSource(this.ParameterSource);
    }

    /// <summary>
    /// In manual mode, a type change at once creates and selects a blank manual motor of that type.
    /// In stock or custom mode, the type only filters the database list.
    /// </summary>
    private void SelectedMotorTypeChangedCallback()
    {
      if (IsManual)
      {
        DatabaseControlViewModel.SelectionViewModel.SelectedMotor = CreateManualMotor(this.SelectedMotorType);
      }
    }

    /// <summary>
    /// Posted to the application dispatcher, so the type update runs after the current change
    /// handling finishes. The type comes from the selected motor, else from the parameters model,
    /// else None.
    /// </summary>
    private void UpdateSelectedMotorTypeToMatchSelectedMotor()
    {
      Application.Current.Dispatcher?.BeginInvoke(() =>
      {
          var newMotorType = this.SelectedMotor?.Type ?? this.MotorParameters?.MotorType ?? MechanicalDeviceType.None;
          this.SelectedMotorType = newMotorType;
      });
    }

    private void MotorParametersViewModelChangedCallback()
    {
      UpdateParametersFromMotorParametersModel();
    }

    /// <summary>
    /// A change of the selection's item re-raises SelectedMotorViewModel, which runs
    /// SelectedMotorChangedCallback through the callback table, and then switches to manual mode.
    /// If the item was cleared, that switch creates a new manual motor for the current type.
    /// </summary>
    private void MotorSelectionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(MotorSelectionViewModel.SelectedItem))
      {
        OnPropertyChanged(nameof(SelectedMotorViewModel));
        IsManual = true;
        SelectingExistingMotor = false;
      }
    }

    private void MotorSelectionViewModel_AddingEntityToDatabase(object sender, AddingEntityToDatabaseEventArgs args)
    {
      AddingMotorToDatabase?.Invoke(this, args);
    }

    /// <summary>
    /// Vets a proposed selection before the selection view model applies it. Proposals that are not
    /// motor view models, or that equal the current choice, pass untouched. Otherwise the proposed
    /// motor's valid drive modes decide whether the motor is applied directly or, in manual mode,
    /// the change is cancelled and the mode dialog shown. Finally the feedback model's Sensorless
    /// flag is adjusted to match the chosen motor's associated feedback devices.
    /// </summary>
    private void MotorSelectionViewModel_SelectionChangingPreview(object sender, SelectionChangingArgs args)
    {
      if (!(args.Proposed is MotorViewModel proposedMotorVm) || proposedMotorVm == UserModeMotorSelection?.MotorViewModel)
      {
        return;
      }

      IMotor proposedMotor = proposedMotorVm?.Motor;
      // A new or missing motor counts as a manual edit when its type equals the current motor's
      // type. Database motors never count as one.
      if (proposedMotor == null || proposedMotor.IsNew)
      {
        UserIsChangingManualConfiguration = (args.Current as MotorViewModel)?.Motor?.Type == proposedMotor?.Type;
      }
      else
      {
        UserIsChangingManualConfiguration = false;
      }

      DriveModes driveMode = (DriveModes)(int)this.Device.Mode.Value;

      List<DriveModes> validModes =
        DriveModeAdvice.ValidModes(this.Device.UnderlyingDevice, proposedMotor).ToList();

      bool? showModeChangeDialog;

      // No valid modes and exactly one valid mode both avoid the dialog unless that single mode
      // differs from the current one. Several valid modes show it unless this is a manual edit of
      // the same type.
      if (validModes.Count == 0)
      {
        Logger.Warn($"No valid drive modes found for {this.Device.UnderlyingDevice?.Classifier?.DeviceName}.");
        showModeChangeDialog = false;
      }
      else if (validModes.Count == 1)
      {
        // Example: valid modes [RfcA] with the drive in RfcA gives false, so the motor is applied
        // in place. With the drive in another mode it gives true.
        showModeChangeDialog = validModes.Single() != driveMode;
      }
      else
      {
        showModeChangeDialog = !UserIsChangingManualConfiguration;
      }

      if (_disableModeChangeDialog)
      {
        showModeChangeDialog = false;
      }

      // False also covers the case of no valid modes, so such motors are applied in the current
      // mode.
      if (showModeChangeDialog == false)
      {
        UserModeMotorSelection = new ModeMotorSelection
        {
          MotorViewModel = proposedMotorVm,
          Mode = driveMode
        };
      }
      else if (IsManual)
      {
        // Cancelling keeps the current selection. The motor is applied later only if the user
        // picks one of the dialog's options.
        AskUserToConfirmModeChange(proposedMotorVm, validModes);
        args.Cancel = true;
      }

      // Reset, so the flag only ever reflects the proposal being handled.
      UserIsChangingManualConfiguration = false;


      // Set to sensorless based on FB properties
      if (UserModeMotorSelection?.MotorViewModel?.Entity is IAssociatedMechanicalDevices associatedMechanicalDevices)
      {
        // A motor with associated feedback devices turns Sensorless off and returns. A motor
        // without any sets Sensorless by type: asynchronous and hybrid types become sensorless
        // only when no feedback interface is fitted, and PM process motors always do.
        var associatedDevicesCount = associatedMechanicalDevices.AssociatedMechanicalDevices.Count;

        if (associatedDevicesCount > 0 && this._feedbackModeConfigurationModel.Sensorless)
        {
          this._feedbackModeConfigurationModel.Sensorless = false;
          return;
        }

        if (associatedDevicesCount <= 0)
        {
          switch (this.SelectedMotorType)
          {
            case MechanicalDeviceType.AsynchronousMotors:
            case MechanicalDeviceType.HybridProcessMotors:
              // Changing Sensorless sets off the feedback handler, which reapplies motor values
              // unless a motor update or commit is running.
              if (!this.InterfaceIsAvailable())
              {
                this._feedbackModeConfigurationModel.Sensorless = true;
              }
              else if (this._feedbackModeConfigurationModel.Sensorless)
              {
                this._feedbackModeConfigurationModel.Sensorless = false;
              }

              break;
            case MechanicalDeviceType.PMProcessMotors:
              if (!this._feedbackModeConfigurationModel.Sensorless)
              {
                this._feedbackModeConfigurationModel.Sensorless = true;
              }

              break;
          }
        }
      }
    }

    /// <summary>
    /// Fills the mode-change dialog with one option per valid mode, plus a cancel option that keeps
    /// the current motor, and swaps the motor selector for the dialog. Each option text reads as a
    /// change or as continuing, depending on whether its mode equals the drive's current one.
    /// </summary>
    private void AskUserToConfirmModeChange(MotorViewModel proposedMotorVm,
      IEnumerable<DriveModes> validModesParam)
    {
      if (validModesParam == null) { return; }
      List<DriveModes> validModes = validModesParam.ToList();

      // The modes passed in must all appear in this table, because the lookups below index it
      // directly.
      Dictionary<DriveModes, string> modeNames =
        new Dictionary<DriveModes, string>
        {
          { DriveModes.Induction, SR.OpenLoop },
          { DriveModes.RfcA, SR.RfcA },
          { DriveModes.RfcS, SR.RfcS },
          { DriveModes.Regen, SR.Regen }
        };

      string validModesString = this.ObjectsToDescriptiveList(validModes.Select(mode => modeNames[mode]));

      DriveModes driveMode = (DriveModes)(int)this.Device.Mode.Value;

      ModeChangeWarning.Title = SR.ModeChangeAlertTitle;
      ModeChangeWarning.Description = string.Format(SR.ModeChangeOptionsDescription, validModesString);

      ModeChangeWarning.Options =
        validModes.Select(mode => new ModeMotorSelection
        {
          Mode = mode,
          MotorViewModel = proposedMotorVm,
          DescriptionText = string.Format(driveMode != mode ? SR.ChangeModeToX : SR.ContinueUsingX, modeNames[mode])
        })
        .Concat(new[]
        {
          new ModeMotorSelection
          {
            // Mode None marks the cancel option, which the UserModeMotorSelection setter handles
            // without storing it.
            Mode = DriveModes.None,
            MotorViewModel = SelectedMotorViewModel,
            DescriptionText = SR.Cancel
          }
        });

      ModeChangeWarning.Visibility = Visibility.Visible;

      MotorSelectorVisibility = Visibility.Collapsed;

      CalculateGainsNotification.Hide();
    }

    /// <summary>
    /// Joins the items with spaces, adding "or" after the second-to-last item and a comma after
    /// each earlier one. Example: two modes give "A or B", and a single mode gives just its name.
    /// </summary>
    private string ObjectsToDescriptiveList<T>(IEnumerable<T> listParam)
    {
      List<T> list = listParam.ToList();
      return string.Join(" ", list.Select((x, i) => x + (i < list.Count - 2 ? ", " : i < list.Count - 1 ? " or" : "")));
    }

    #endregion

    /// <summary>
    /// Notifies the root of the tool that the view has been activated.
    /// </summary>
    public override void OnViewActivated()
    {
      base.OnViewActivated();
      // This flag gates motor value pushes and gain notices.
      _viewIsActivated = true;
    }

    /// <summary>
    /// Notifies the root of the tool that the view has been deactivated.
    /// </summary>
    public override void OnViewDeactivated()
    {
      base.OnViewDeactivated();
      _viewIsActivated = false;
    }

    #region Database search persistence

    /// <summary>
    /// Builds the initial selection from saved settings. Manual mode is forced first. A saved motor
    /// is recreated as a manual motor, keeping its stored manufacturer and model only when its
    /// unique identifier still resolves in the database. A motor whose valid modes do not include
    /// the drive's current mode is discarded, and Modified is reset so the restore does not count
    /// as an edit.
    /// </summary>
    private MotorViewModel InitialMotorSelection()
    {
      MotorViewModel initialMotor = SelectedMotorViewModel;

      MotorSetting oldSelection = PersistentMotorSettingModel.ReadSelectedMotorFromSettings(Settings);

      // This assignment may itself create a manual motor, if a type is already chosen and nothing
      // is selected.
      IsManual = true;

      if (oldSelection != null)
      {
        if (DatabaseControlViewModel.SelectionViewModel.FindByUid(oldSelection.Uid) == null)
        {
          DatabaseControlViewModel.SelectionViewModel.SelectedMotor = CreateManualMotor(oldSelection.MotorType);
          initialMotor = DatabaseControlViewModel.SelectionViewModel.SelectedItem;
        }
        else
        {
          DatabaseControlViewModel.SelectionViewModel.SelectedMotor =
            CreateManualMotor(oldSelection.MotorType, oldSelection.Manufacturer, oldSelection.Model);
          initialMotor = DatabaseControlViewModel.SelectionViewModel.SelectedItem;
        }
      }

      if (initialMotor != null)
      {
        DriveModes driveMode = (DriveModes)(int)this.Device.Mode.Value;

        if (!DriveModeAdvice.ValidModes(this.Device.UnderlyingDevice, initialMotor.Motor).Contains(driveMode))
        {
          initialMotor = null;
        }
      }

      Modified = false;

      return initialMotor;
    }

    private void WriteSelectedMotorToSettings()
    {
      // Saves the selection view model's motor together with the current type.
      MotorSetting motorSetting =
        new MotorSetting(DatabaseControlViewModel.SelectionViewModel.SelectedMotor, SelectedMotorType);
      PersistentMotorSettingModel.WriteSelectedMotorToSettings(Settings, motorSetting);
    }

    private void SaveSelectedMotor()
    {
      MotorViewModel selectedMotor = DatabaseControlViewModel.SelectionViewModel.SelectedItem;

      // The motor is added to the database and saved to settings only when the add command can run
      // for it.
      if (DatabaseControlViewModel.SelectionViewModel.AddEntityCommand.CanExecute(selectedMotor))
      {
        DatabaseControlViewModel.SelectionViewModel.AddEntityCommand.Execute(selectedMotor);
        WriteSelectedMotorToSettings();
      }
    }

    #endregion

    /// <summary>
    /// Notifies the root of the tool that the data has started commiting.
    /// </summary>
    public override void OnDataCommitting()
    {
      // Stays true until OnDataCommitted, so Sensorless changes made while values are written do
      // not reload motor values.
      this.IsCommitting = true;

      this.ClipParameters();

      if (this.IsManual && this.MotorParameters != null)
      {
        this.MotorParameters.ReloadedParameters = false;
      }
    }

    /// <summary>
    /// Clamps each motor parameter into its range before the commit, comparing as doubles. Example:
    /// a maximum of 50.0 and a value of 62.5 give 50.0. Validation then runs on the clamped values.
    /// </summary>
    private void ClipParameters()
    {
      if (this.MotorParameters == null)
        return;

      foreach (IParameter parameter in this.MotorParameters.MotorParameters)
      {
        if ((double)parameter.Value > (double)parameter.Maximum)
        {
          parameter.Value = parameter.Maximum;
        }

        if ((double)parameter.Value < (double)parameter.Minimum)
        {
          parameter.Value = parameter.Minimum;
        }
      }

      this.MotorParameters.ValidateMotorParameters();
    }

    public override CommitDataResult OnDataCommitted(CommitDataResult commitResult)
    {
      // Saves the motor and clears Modified, then reports a successful completion to the base
      // whatever result came in.
      WriteSelectedMotorToSettings();
      this.IsCommitting = false;
      Modified = false;

      return base.OnDataCommitted(CommitDataResult.SuccessfulComplete);
    }

    protected override void OnDriveConfigurationStateChanged(ConfigurationState state)
    {
      // An Updating state sets the flag; any other state leaves it unchanged.
      DriveIsReconfiguring |= state == ConfigurationState.Updating;
    }

    public override void OnDriveModeChanged()
    {
      // Because && binds tighter than ||, the selection is reset when a mode change from outside
      // this view no longer matches the user's mode, and also whenever no motor is selected, even
      // during a change this view started.
      if (!UserIsChangingDriveMode &&
          (DriveModes?)(int?)Device?.Mode?.Value != UserModeMotorSelection.Mode ||
          !this.MotorIsSelected)
      {
        DatabaseControlViewModel.SelectionViewModel.SelectedMotor = null;
        ResetView();
      }

      // The handler moves to the new instance, so the old model no longer triggers reloads.
      this._feedbackModeConfigurationModel.PropertyChanged -= FeedbackModeConfigurationModelOnPropertyChanged;
      this._feedbackModeConfigurationModel = new RfcFeedbackModeConfigurationModel()
      {
        ParameterSource = this.ParameterSource
      };
      this._feedbackModeConfigurationModel.PropertyChanged += FeedbackModeConfigurationModelOnPropertyChanged;

      // Update valid motors
      string manufacturer = "";
      string model = "";

      // Names from the previous motor are carried over when it is a manual motor or is valid in
      // the new mode. Otherwise they are blanked so CreateManualMotor fills in defaults.
      if (DatabaseControlViewModel.SelectionViewModel.SelectedMotor != null)
      {
        manufacturer = DatabaseControlViewModel.SelectionViewModel.SelectedMotor.Manufacturer;
        model = DatabaseControlViewModel.SelectionViewModel.SelectedMotor.Model;

        if (manufacturer != SR.Manual)
        {
          var driveMode = (DriveModes)(int)Device.Mode.Value;

          if (!DriveModeAdvice.ValidModes(Device.UnderlyingDevice, DatabaseControlViewModel.SelectionViewModel.SelectedMotor).Contains(driveMode))
          {
            manufacturer = "";
            model = "";
          }
        }
      }

      // With no type chosen, the selection is left as it is.
      if (this.SelectedMotorType != MechanicalDeviceType.None)
      {
        DatabaseControlViewModel.SelectionViewModel.SelectedMotor =
          CreateManualMotor(this.SelectedMotorType, manufacturer, model);
      }

      UserIsChangingDriveMode = false;
      DriveIsReconfiguring = false;
    }

    /// <summary>
    /// Clears the chosen motor, keeps the current mode, hides both notices and returns to manual
    /// mode. MotorIsSelected is cleared first, so IsManual then creates a fresh manual motor when a
    /// type is set.
    /// </summary>
    private void ResetView()
    {
      DriveModes driveMode = (DriveModes)(int)Device.Mode.Value;
      UserModeMotorSelection = new ModeMotorSelection
      {
        MotorViewModel = null,
        Mode = driveMode
      };

      DriveAndMotorMismatchNotification.Hide();

      MotorIsSelected = false;
      IsManual = true;

      CalculateGainsNotification.Hide();

      ThermistorConfiguration = null;
    }

    /// <summary>
    /// Runs whenever MotorParameters is replaced. It syncs the type from the model, which can set
    /// _motorTypeChanged, and moves the value handlers from the old parameters to the new ones.
    /// </summary>
    private void UpdateParametersFromMotorParametersModel()
    {
      if (MotorParameters == null)
      {
        return;
      }

      SelectedMotorType = MotorParameters.MotorType;

      // Must run before attaching, or the old parameters would keep calling back and the tracking
      // list would keep growing.
      RemoveAllPropertyChangedHandlersFromPreviousParameters();

      AttachPropertyChangedHandlerToAllParameters();
    }

    private void AttachPropertyChangedHandlerToAllParameters()
    {
      if (MotorParameters?.MotorParameters == null)
      {
        return;
      }

      // Only cached parameter view models are watched. Each value is read before its handler is
      // attached, so a notice raised by that read never reaches ParameterValueChangedCallback.
      foreach (CachedParameterViewModel cachedParameterViewModel in MotorParameters.MotorParameters.OfType<CachedParameterViewModel>())
      {
        cachedParameterViewModel.GetValue();
        cachedParameterViewModel.PropertyChanged += CachedParameterViewModelChangedHandler;
        _parametersWithChangedHandlers.Add(cachedParameterViewModel);
      }
    }

    private void RemoveAllPropertyChangedHandlersFromPreviousParameters()
    {
      foreach (IParameter parameter in _parametersWithChangedHandlers)
      {
                parameter.PropertyChanged -= CachedParameterViewModelChangedHandler;
      }

      _parametersWithChangedHandlers.Clear();
    }

    public override void OnViewClosed()
    {
      // Detaches the parameter handlers when the view closes.
      RemoveAllPropertyChangedHandlersFromPreviousParameters();
    }

    private void CachedParameterViewModelChangedHandler(object sender, PropertyChangedEventArgs e)
    {
      // Only Value changes count; other property notices are ignored.
      if (sender is IParameter parameter && e.PropertyName == nameof(parameter.Value))
      {
        ParameterValueChangedCallback(parameter);
      }
    }

    private void NameChangedCallback()
    {
      // Name edits count as user-chosen only outside a motor update.
      if (IsUpdatingMotor)
      {
        return;
      }

      _isUsingCustomName = true;
    }

    /// <summary>
    /// While the view is active, edits to Kp, Ld or stator resistance on asynchronous or PM process
    /// motors show the gain calculation notice. Example: the same edit on a hybrid process motor
    /// shows nothing.
    /// </summary>
    private void ParameterValueChangedCallback(IParameter parameter)
    {
      if (!_viewIsActivated)
      {
        return;
      }

      if (IsCurrentGainParameter(parameter) && new[] { MechanicalDeviceType.AsynchronousMotors, MechanicalDeviceType.PMProcessMotors }.Contains(SelectedMotorType))
      {
        this.CalculateGainsNotification.Show();
      }
    }

    /// <summary>
    /// Matches the parameter's name against the three names supplied by the current macros.
    /// </summary>
    private bool IsCurrentGainParameter(IParameter parameter)
    {
      return new[]
      {
        _motorParameterMacros.CurrentControllerKpParameterName,
        _motorParameterMacros.LdParameterName,
        _motorParameterMacros.StatorResistanceParameterName
      }.Contains(parameter?.Name);
    }

    /// <summary>
    /// Builds a new manual motor of the given type and, as a side effect, makes its parameters
    /// model the current MotorParameters. Empty names are filled in: the manufacturer from the
    /// database control when custom naming is on, else SR.Manual. Parameters come from the selected
    /// motor when its type matches, else from defaults for the type. None returns null and changes
    /// nothing.
    /// </summary>
    private IMotor CreateManualMotor(MechanicalDeviceType motorType, string manufacturer = "", string model = "")
    {
      if (motorType == MechanicalDeviceType.None)
      {
        return null;
      }

      if (manufacturer == "")
      {
        manufacturer = _isUsingCustomName ? DatabaseControlViewModel.Manufacturer : SR.Manual;
      }

      if (model == "")
      {
        // Example: with custom naming off and no type change, the database control's model is
        // kept. After a type change, the new type's description is used, or an empty string if it
        // has none.
        model = (!_isUsingCustomName && !_motorTypeChanged) ? DatabaseControlViewModel.Model : ExtendedMotorTypeDescription(motorType) ?? "";
      }

      MotorParametersModel newMotorParametersModel = motorType == this.SelectedMotor?.Type
        ? MotorParametersFactory.GetMotorParametersModel(Device.UnderlyingDevice, this.ParameterSource, this.SelectedMotor, _motorParameterMacros)
        : MotorParametersFactory.GetMotorParametersModel(Device.UnderlyingDevice, this.ParameterSource, motorType, _motorParameterMacros);

      IMotor newManualMotor = newMotorParametersModel.CreateNewCustomMotorForCurrentDrive(manufacturer, model, false);

      AssignMotorParameters(newMotorParametersModel);

      return newManualMotor;
    }

    /// <summary>
    /// Works like CreateManualMotor, but the default manufacturer is SR.Custom, the default model
    /// ignores type changes, and autotuned values can be included.
    /// </summary>
    private IMotor CreateCustomMotor(MechanicalDeviceType motorType, string manufacturer, string model,
      bool includeAutotunedParameters)
    {
      if (motorType == MechanicalDeviceType.None)
      {
        return null;
      }

      if (manufacturer == "")
      {
        manufacturer = _isUsingCustomName ? DatabaseControlViewModel.Manufacturer : SR.Custom;
      }

      if (model == "")
      {
        model = !_isUsingCustomName ? ExtendedMotorTypeDescription(motorType) ?? "" : DatabaseControlViewModel.Model;
      }

      MotorParametersModel newMotorParametersModel = motorType == this.SelectedMotor?.Type
        ? MotorParametersFactory.GetMotorParametersModel(Device.UnderlyingDevice, ParameterSource, this.SelectedMotor, _motorParameterMacros)
        : MotorParametersFactory.GetMotorParametersModel(Device.UnderlyingDevice, ParameterSource, motorType, _motorParameterMacros);

      IMotor newManualMotor =
        newMotorParametersModel.CreateNewCustomMotorForCurrentDrive(manufacturer, model, includeAutotunedParameters);

      AssignMotorParameters(newMotorParametersModel);

      return newManualMotor;
    }

    private void AssignMotorParameters(MotorParametersModel motorParametersModel)
    {
      // The index captured here is restored after the swap, undoing any change that replacing the
      // model caused.
      int oldMotorParametersSelectedIndex = MotorParametersSelectedIndex;
      MotorParameters = motorParametersModel;
      MotorParametersSelectedIndex = oldMotorParametersSelectedIndex;
    }

    /// <summary>
    /// Refreshes each cached parameter of the source, iterating over a copy of the list.
    /// IsUpdatingMotor is reset even if a refresh throws.
    /// </summary>
    private void RefreshParameterValues()
    {
      try
      {
        IsUpdatingMotor = true;
        foreach (CachedParameter cachedParameter in ParameterSource.Parameters.OfType<CachedParameter>().ToList())
        {
          cachedParameter.Refresh();
        }
      }
      finally
      {
        IsUpdatingMotor = false;
      }
    }

    /// <summary>
    /// Reverts each parameter whose value differs from its original; the finally block clears
    /// IsUpdatingMotor on any exit.
    /// </summary>
    private void UndoParameterValues()
    {
      try
      {
        IsUpdatingMotor = true;
        foreach (IParameter parameter in ParameterSource.Parameters)
        {
          // Every source parameter is expected to be an ICachedParameter here.
          ICachedParameter cachedParameter = parameter as ICachedParameter;

          if (cachedParameter.OriginalValue != parameter.Value)
          {
            cachedParameter.Undo();
          }
        }
      }
      finally
      {
        IsUpdatingMotor = false;
      }
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // A name without an entry leaves callbackAction null, so nothing runs.
      _propertyChangedCallbacks.TryGetValue(e.PropertyName, out var callbackAction);

      callbackAction?.Invoke(this);
    }

    private void DatabaseControlViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      _databaseControlPropertyChangedCallbacks.TryGetValue(e.PropertyName, out var callbackAction);

      callbackAction?.Invoke(this);
    }

    private void FeedbackModeConfigurationModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Toggling Sensorless reapplies the selected motor's values and revalidates, except during a
      // motor update or a commit.
      if (e.PropertyName == nameof(IFeedbackModeConfigurationModel.Sensorless) && !IsUpdatingMotor && !IsCommitting)
      {
        MotorParameters?.SetParameterValuesFromMotor(SelectedMotor);
        MotorParameters?.ValidateMotorParameters();
      }
    }

    private string ExtendedMotorTypeDescription(MechanicalDeviceType motorType)
    {
      // Reads the Description attribute of the enum field and yields null when the field has none.
      return (Attribute.GetCustomAttribute(motorType.GetType().GetField(motorType.ToString()),
        typeof(DescriptionAttribute)) as DescriptionAttribute)?.Description;
    }

    /// <summary>
    /// Four named drive models count as having a feedback interface only when one of their slots
    /// holds one of three named option modules. Every other device counts as having one.
    /// </summary>
    private bool InterfaceIsAvailable()
    {
      var device = this.Device;

      switch (device.Classifier.DeviceName)
      {
        case "Pump Drive F600":
        case "Unidrive M600":
        case "Power Drive F300":
        case "HVAC Drive H300":
          foreach (KeyValuePair<int, IConnectDeviceSlot> pair in device.Slots)
          {
            switch (pair.Value.Device?.Classifier.DeviceName)
            {
              case "SI-Encoder":
              case "SI-Universal Encoder":
              case "SI-I/O24 Plus":
                return true;
              default:
                break;
            }
          }

          return false;
      }

      return true;
    }

    /// <summary>
    /// Gets the import custom motor database command.
    /// </summary>
    /// <value>The import custom motor database command.</value>
    public ICommand ImportCustomMotorDatabaseCommand
    {
      get
      {
        // A new command object is created on each read.
        return new DelegateCommand(
          ImportCustomMotorDatabase,
          () => true);
      }
    }

    /// <summary>
    /// Gets or sets the UI message for import/export results.
    /// </summary>
    /// <value>The import export result message.</value>
    public string ImportExportResultMessage
    {
      get
      {
        return Get<string>();
      }

      private set
      {
        Set(value);
      }
    }

    /// <summary>
    /// Gets the export custom motor database command.
    /// </summary>
    /// <value>The export custom motor database command.</value>
    public ICommand ExportCustomMotorDatabaseCommand
    {
      get
      {
        return new DelegateCommand(
          ExportCustomMotorDatabase,
          () => true);
      }
    }

    /// <summary>
    /// Performs the task of importing a custom motor database from a user selected zip file.
    /// </summary>
    private void ImportCustomMotorDatabase()
    {
      // Extracts only entries named Custom_*.xml into the save path, overwriting existing files,
      // and then rebuilds the device support data. A missing file, a non-zip file, or a folder
      // that cannot be created is logged and stops the import with no result message.
      OpenFileDialog fileDialog = new OpenFileDialog()
      {
        Filter = "ZIP files (*.zip)|*.zip|All files (*.*)|*.*",
        RestoreDirectory = true
      };

      bool? userResult = fileDialog.ShowDialog();

      // A cancelled or closed dialog returns null or false, and both end the import.
      if (!userResult.HasValue || !userResult.Value)
      {
        return;
      }

      string zipFilePath = fileDialog.FileName;

      if (!System.IO.File.Exists(zipFilePath))
      {
        Logger.Warn(string.Format(FenveZa.MotorSetup.Strings.SR.MotorDatabaseControlViewModel_ImportCustomMotorDatabase_FileNotFound, zipFilePath));
        return;
      }

      if (!ZipFile.IsZipFile(zipFilePath))
      {
        Logger.Warn(string.Format(FenveZa.MotorSetup.Strings.SR.MotorDatabaseControlViewModel_ImportCustomMotorDatabase_IncorrectFormat, zipFilePath));
        return;
      }

      string destination = DeviceSupportProvider.SavePath;

      if (!System.IO.Directory.Exists(destination))
      {
        try
        {
          System.IO.Directory.CreateDirectory(destination);
        }
        catch (Exception ex)
        {
          Logger.Error(ex);
          return;
        }
      }

      using (ZipFile zip = ZipFile.Read(zipFilePath))
      {
        // The prefix and extension checks are case-sensitive and apply to the full entry name.
        // Example: "Custom_Pump.xml" is extracted, but "motors/Custom_Pump.xml" and
        // "Custom_Pump.XML" are not.
        List<string> customMotorFilesToUnzip = zip.EntryFileNames.Where(z => z.StartsWith("Custom_")
            && System.IO.Path.GetExtension(z) == ".xml").ToList();

        foreach (string customMotorFileToUnzip in customMotorFilesToUnzip)
        {
          zip[customMotorFileToUnzip].Extract(destination, ExtractExistingFileAction.OverwriteSilently);
        }
      }

      try
      {
        DeviceSupportProvider.RebuildAsync();
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
        return;
      }

      this.ImportExportResultMessage = "Import successfully completed.";
    }

    /// <summary>
    /// Performs the task of exporting the custom motor database to a user defined zip file.
    /// </summary>
    private void ExportCustomMotorDatabase()
    {
      // Zips each Custom_*.xml file from the save path into an archive the user names. Nothing
      // happens when the save path does not exist.
      string destination = DeviceSupportProvider.SavePath;

      if (!System.IO.Directory.Exists(destination))
      {
        return;
      }

      SaveFileDialog fileDialog = new SaveFileDialog
      {
        FileName = string.Format("CustomMotors_{0}", DateTime.UtcNow.ToFileTimeUtc()),
        Filter = "ZIP files (*.zip)|*.zip|All files (*.*)|*.*",
        RestoreDirectory = true
      };

      bool? userResult = fileDialog.ShowDialog();

      if (!userResult.HasValue || !userResult.Value)
      {
        return;
      }

      string zipFilePath = fileDialog.FileName;

      // An existing file is deleted first, so the archive is built fresh instead of added to.
      if (System.IO.File.Exists(zipFilePath))
      {
        System.IO.File.Delete(zipFilePath);
      }

      // Get the existing files before we create the zip file - it is easier this way.
      IEnumerable<string> customMotorFiles = System.IO.Directory.EnumerateFiles(destination, "Custom_*.xml");

      using (ZipFile zip = new ZipFile(zipFilePath))
      {
        // The empty folder name puts the files at the archive root, which is where the import
        // looks for Custom_ entries.
        zip.AddFiles(customMotorFiles, "");
        zip.Save();
      }

      this.ImportExportResultMessage = "Export successfully completed.";
    }
  }
}
