/*
 * Code-behind for a WPF control that picks a device's motor type and shows the summary, advanced
 * and autotune tabs only when the current MotorConfigurationParameterProvider has parameters for
 * them. OnDeviceChanged disposes the old provider and builds one for the new device. It then
 * caches the motor type, refreshes the tabs, hooks the control-mode parameter's change event and
 * sets up the control-mode selector. A motor type chosen in the combo box goes straight into the
 * provider. When the drop-down closes, any needed drive-mode change is offered in a dialog, and if
 * the user declines it the cached type is put back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using FenveZa.Setup.Controls.MotorAndFeedback.Models;
using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;
using FenveZa.Common.Devices;
using FenveZa.Mechanical;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Controls.MotorAndFeedback.Properties;
using FenveZa.Devices;
using System.ComponentModel;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Controls
{
    /// <summary>
    /// Interaction logic for MotorConfigurationControl.xaml
    /// </summary>
    public partial class MotorConfigurationControl : DeviceControlBase
    {
        /// <summary>
        /// Identifies the <see cref="ParameterProvider"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ParameterProviderProperty = DependencyProperty.Register(
            "ParameterProvider",
            typeof(MotorConfigurationParameterProvider),
            typeof(MotorConfigurationControl));

        ///<summary>
        /// The currently selected motor type, cached in case it needs to be changed when the user 
        /// selects certain modes requiring a minimum motor type
        ///</summary>
        private MechanicalDeviceType _cachedMotorType = default;

        /// <summary>
        /// True only while OnDeviceChanged installs a new provider. RefreshParameters returns early
        /// while it is set, so the tabs are not recomputed while the provider is being swapped.
        /// </summary>
        private bool _deviceChanging;

        /// <summary>
        /// Maps each motor type this control can show to its label. SupportedMotorTypes uses the
        /// labels both as display text and as the sort key, and OnMotorTypeChange ignores any type
        /// that is missing here.
        /// </summary>
        private readonly Dictionary<MechanicalDeviceType, string> _supportedMotorTypes = new Dictionary<MechanicalDeviceType, string>
        {
                { MechanicalDeviceType.AsynchronousMotors, Properties.Resources.AsynchronousLabel },
                { MechanicalDeviceType.HybridProcessMotors, Properties.Resources.HybridProcessLabel },
                { MechanicalDeviceType.PMProcessMotors, Properties.Resources.PMProcessLabel },
                { MechanicalDeviceType.PMServoMotors, Properties.Resources.PMServoLabel }
        };

        /// <summary>
        /// All three optional tabs start collapsed; RefreshParameters shows them once a provider
        /// with matching parameters exists.
        /// </summary>
        public MotorConfigurationControl()
        {
            InitializeComponent();

            summaryTab.Visibility = Visibility.Collapsed;
            autotuneTab.Visibility = Visibility.Collapsed;
            advancedTab.Visibility = Visibility.Collapsed;
        }

        public MotorConfigurationParameterProvider ParameterProvider
        {
            get => (MotorConfigurationParameterProvider)GetValue(ParameterProviderProperty);
            set => SetValue(ParameterProviderProperty, value);
        }

        private bool _showOpenLoopControlMode;

        public bool ShowOpenLoopControlMode
        {
            get => _showOpenLoopControlMode;
            set => SetField(ref _showOpenLoopControlMode, value);
        }

        private bool _showPMClosedLoopInfoMessage;

        public bool ShowPMClosedLoopInfoMessage { 
            get => _showPMClosedLoopInfoMessage;
            set => SetField(ref _showPMClosedLoopInfoMessage, value);
        }

        private bool _controlModeParameterEditable;
        public bool ControlModeParameterEditable { 
            get => _controlModeParameterEditable; 
            set => SetField(ref _controlModeParameterEditable, value); 
        }

        /// <summary>
        /// Resolves through the current provider on every read, so it yields a different parameter,
        /// or null, once the provider is replaced.
        /// </summary>
        private IParameter ControlModePar => ParameterProvider?.OpenLoopControlModeParameter?.BaseParameter;

        /// <summary>
        /// The value written to the control-mode parameter when it is locked, and the value
        /// compared against to decide whether the closed-loop info message shows.
        /// </summary>
        private readonly PValue _pMClosedLoopSelection = new PValue(8);

        private string _controlModeHelpIdentifier;
        public string ControlModeHelpIdentifier { 
            get => _controlModeHelpIdentifier;
            set => SetField(ref _controlModeHelpIdentifier, value); 
        }

        /// <summary>
        /// Acts only when the device is a drive with a control-mode parameter. It builds the help
        /// identifier, and when IsCommanderDrive accepts the drive, the drive is in RegulatedOutput
        /// mode and the motor is PM servo or PM process, it forces the control mode to
        /// _pMClosedLoopSelection and makes it read-only. In every other case the control mode
        /// stays editable. Visibility is updated whether or not the drive branch runs.
        /// </summary>
        private void SetupOLControlModeSelector() {
            if (Device is IDrive drive && ControlModePar != null) {
                bool editable = true;
                // Spaces are stripped from the family name, so a family named "Ab Cd" gives
                // "Pr-AbCdControlMode".
                ControlModeHelpIdentifier = $"Pr-{drive.Classifier.Family.ToString().Replace(" ", "")}ControlMode";
                if (DriveProductGroupAdvice.IsCommanderDrive(drive.Classifier) && drive.Mode.Value == (int)DriveModes.RegulatedOutput) {
                    if (SelectedMotorType == MechanicalDeviceType.PMServoMotors || SelectedMotorType == MechanicalDeviceType.PMProcessMotors) {
                        ControlModePar.Value = _pMClosedLoopSelection;
                        editable = false;
                    }
                }
                ControlModeParameterEditable = editable;
            }
            SetOLControlModeVisibility();
        }

        private void SetOLControlModeVisibility() {
            ShowOpenLoopControlMode = ControlModePar != null && ControlModePar.Visible;
            SetPMClosedLoopInfoMessageVisibility();
        }

        private void SetPMClosedLoopInfoMessageVisibility() {
            // ShowOpenLoopControlMode is true only when ControlModePar is non-null, so the
            // short-circuit avoids reading Value from a null parameter.
            ShowPMClosedLoopInfoMessage = ShowOpenLoopControlMode && ControlModePar.Value == _pMClosedLoopSelection;
        }

        /// <summary>
        /// Must run before the provider is disposed or replaced, because ControlModePar is looked
        /// up through the current provider and would no longer reach the parameter that was hooked.
        /// </summary>
        private void UnhookEvents() {
            if (ControlModePar != null) {
                ControlModePar.PropertyChanged -= OpenLoopControlModePropChanged;
            }
        }

        private void HookEvents() {
            if (ControlModePar != null) {
                ControlModePar.PropertyChanged += OpenLoopControlModePropChanged;
            }
        }

        /// <summary>
        /// Only changes to the parameter's Value re-evaluate the info message; other property
        /// notifications are ignored.
        /// </summary>
        private void OpenLoopControlModePropChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName.Equals("Value")) {
                SetPMClosedLoopInfoMessageVisibility();
            }
        }

        #region Controller Summary/Solution Dependency Properties

        /// <summary>
        /// Identifies the <see cref="MotorType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MotorTypeProperty =
            DependencyProperty.Register(
                "MotorType",
                typeof(MechanicalDeviceType),
                typeof(MotorConfigurationControl),
                new PropertyMetadata(default(MechanicalDeviceType), OnMotorTypePropertyChanged));

        /// <summary>
        /// Type of the motor; from <see cref="MechanicalDeviceType"/>.
        /// </summary>
        public MechanicalDeviceType MotorType
        {
            get => (MechanicalDeviceType)GetValue(MotorTypeProperty);
            set => SetValue(MotorTypeProperty, value);
        }

        /// <summary>
        /// The supported motor types, and their display names.
        /// </summary>
        public Dictionary<MechanicalDeviceType, string> SupportedMotorTypes
        {
            // Without a device, returns a single None entry with an empty label. Otherwise it
            // lists the types DriveModeAdvice reports as compatible, sorted by their labels. Each
            // of those types must be a key of _supportedMotorTypes, or the indexer throws
            // KeyNotFoundException. A new dictionary is built on every read, so bound views see
            // changes only after a SupportedMotorTypes notification.
            get
            {
                if (Device == null)
                {
                    return new Dictionary<MechanicalDeviceType, string>
                    {
                        {MechanicalDeviceType.None, ""}
                    };
                }

                var motorTypes = new Dictionary<MechanicalDeviceType, string>();
                List<MechanicalDeviceType> mtList = DriveModeAdvice.CompatibleMotorTypes(Device).ToList();
                mtList.Sort((pair1, pair2) => _supportedMotorTypes[pair1].CompareTo(_supportedMotorTypes[pair2]));
                foreach (var keyValuePair in mtList)
                {
                    motorTypes.Add(keyValuePair, _supportedMotorTypes[keyValuePair]);
                }
                return motorTypes;
            }
        }

        /// <summary>
        /// Updates the selected motor type.
        /// </summary>
        public MechanicalDeviceType SelectedMotorType
        {
            // Reads from the provider and gives None when there is no provider. A set with no
            // provider does nothing and raises no notification.
            get { return ParameterProvider?.MotorType ?? MechanicalDeviceType.None; }

            set
            {
                if (ParameterProvider != null)
                {
                    ParameterProvider.MotorType = value;
                    RefreshParameters();
                    OnPropertyChanged(nameof(SelectedMotorType));
                }
            }
        }

        /// <summary>
        /// Gets the parameter value for the Process PM Servo Stall Current.
        /// </summary>
        public decimal? StallCurrent
        {
            get
            {
                // Returns the stall current only for a PM servo with a positive value. A null
                // value compares as not greater than zero, so 0, a negative value or a missing
                // IronLossConfig all give null, while 2.5 gives 2.5.
                return ParameterProvider.IsPmServo && IronLossConfig?.MotorStallCurrent>0 ? 
                            IronLossConfig?.MotorStallCurrent : null;
            }
        }

        #endregion

        /// <summary>
        /// Called from the MotorType dependency property callback. Types not in
        /// _supportedMotorTypes, such as None, leave the selection unchanged.
        /// </summary>
        private void OnMotorTypeChange(MechanicalDeviceType oldType, MechanicalDeviceType newType)
        {
            if (!_supportedMotorTypes.ContainsKey(newType))
            {
                // Not found;  leave well alone.
                return;
            }
            SelectedMotorType = newType;
            RefreshParameters();
        }

        private void RefreshParameters()
        {
            // OnDeviceChanged calls this again explicitly after clearing _deviceChanging, so the
            // skipped refreshes are caught up.
            if (_deviceChanging)
            {
                return;
            }
            if (ParameterProvider != null)
            {
                // A null parameter collection counts as empty and collapses its tab, just as an
                // empty one does.
                summaryTab.Visibility = ParameterProvider.SummaryParameters?.Any() ?? false ? Visibility.Visible : Visibility.Collapsed;
                advancedTab.Visibility = ParameterProvider.AdvancedParameters?.Any() ?? false ? Visibility.Visible : Visibility.Collapsed;
                autotuneTab.Visibility = ParameterProvider.AutotuneParameters?.Any() ?? false ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private static void OnMotorTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MotorConfigurationControl control)
            {
                control.OnMotorTypeChange((MechanicalDeviceType)e.OldValue, (MechanicalDeviceType)e.NewValue);
            }
        }

        #region Motor Type Selection

        private void motorTypeSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The tabs are refreshed here only when the current drive mode stays valid for the
            // chosen type; otherwise they keep their previous state. The control-mode selector is
            // set up in both cases.
            if (Device != null && !IsModeChangeRequired((DriveModes)Device.Mode.Value, SelectedMotorType, out IEnumerable<DriveModes> _))
            {
                RefreshParameters();
            }
            SetupOLControlModeSelector();
        }

        private void MotorTypeSelector_DropDownClosed(object sender, System.EventArgs e)
        {
            // _cachedMotorType holds the last accepted type. If the user declines the mode change,
            // the setter restores that type, which also refreshes the tabs, and the cache stays as
            // it was.
            if (SelectedMotorType != _cachedMotorType)
            {
                if (!ModeChangeIfRequired(SelectedMotorType))
                {
                    SelectedMotorType = _cachedMotorType;
                    return;
                }
                _cachedMotorType = SelectedMotorType;
            }
        }

        /// <summary>
        /// Returns true when no mode change is needed; otherwise returns whether the user changed
        /// mode in the modal dialog that lists the valid modes. Device must be non-null here.
        /// </summary>
        private bool ModeChangeIfRequired(MechanicalDeviceType proposed)
        {

            DriveModes cur = (DriveModes)Device.Mode.Value;

            if (IsModeChangeRequired(cur, proposed, out IEnumerable<DriveModes> validModes))
            {
                ModeSelectionDialog modeDlg = new ModeSelectionDialog(Device, validModes.ToList())
                {
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ResizeMode = ResizeMode.NoResize
                };
                modeDlg.ShowDialog();
                return modeDlg.ModeChanged;
            }
            return true;
        }

        /// <summary>
        /// Three cases are checked in order. If the only valid mode is SmartElvShowSetupTab, no
        /// change is needed. An AsynchronousMotors proposal always asks for a change. Any other
        /// type needs a change only when the current mode is missing from the valid list, so a PM
        /// servo whose current mode is among its valid modes returns false. validModes is set on
        /// every path.
        /// </summary>
        private bool IsModeChangeRequired(DriveModes currentMode, MechanicalDeviceType proposed, out IEnumerable<DriveModes> validModes)
        {
            var validModeList = DriveModeAdvice.ValidModes(Device, proposed).ToList();
            bool modeChange;
            if (validModeList.Count() == 1 && validModeList.First().Equals(DriveModes.SmartElvShowSetupTab))
            {
                modeChange = false;
            }
            else if (proposed == MechanicalDeviceType.AsynchronousMotors)
            {
                modeChange = true;
            }
            else
            {
                modeChange = !validModeList.Contains(currentMode);
            }
            validModes = validModeList;
            return modeChange;
        }

        #endregion

        protected override async Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            // Unhooking comes first because ControlModePar still resolves through the old
            // provider, which is then disposed. With a null new device the provider stays null and
            // nothing is hooked.
            UnhookEvents();
            if (ParameterProvider != null)
            {
                ParameterProvider.Dispose();
                ParameterProvider = null;
            }
            if (newDevice != null)
            {
                try
                {
                    // The flag stops RefreshParameters from running during the swap. The finally
                    // block clears it even if building the provider throws, in which case the
                    // steps after the try block do not run.
                    _deviceChanging = true;
                    // SetCurrentValue sets the new provider without replacing any binding on the
                    // property.
                    SetCurrentValue(ParameterProviderProperty, new MotorConfigurationParameterProvider(newDevice));
                    OnPropertyChanged(nameof(SupportedMotorTypes));
                    _cachedMotorType = SelectedMotorType;
                }
                finally
                {
                    _deviceChanging = false;
                }
                // These steps run only after the flag is cleared. Hooking comes before
                // SetupOLControlModeSelector, so changes to the new control-mode parameter's Value
                // update the info message from then on.
                RefreshParameters();
                HookEvents();
                SetupOLControlModeSelector();
                OnPropertyChanged(nameof(SelectedMotorType));
            }
            await base.OnDeviceChanged(oldDevice, newDevice);
        }

        /// <summary>
        /// Records the current motor type as accepted, then rebuilds the provider by passing the
        /// same device as both old and new, which disposes it and creates a fresh one.
        /// </summary>
        public override async Task OnDriveModeChanged()
        {
            _cachedMotorType = SelectedMotorType;
            await OnDeviceChanged(Device, Device);
            await base.OnDriveModeChanged();
        }
    }
}
