/*
 * Runs test moves (run, jog and stop) on a device through a MotionProfileController and exposes
 * their state to a WPF view. The motion controller is created only when the supplied settings
 * carry a device. ProfileSettings values are pushed into it at construction and again on every
 * settings property change, and control is released if the device goes offline. TakeDriveControl
 * builds a comms protocol from the device's connection settings and, on success, attaches
 * application key handlers so F1–F5 act as hotkeys; ReleaseDriveControl detaches them.
 * Motion-controller state changes arrive on another thread and are marshalled to the UI
 * dispatcher, which refreshes status text, colour and command availability and then raises
 * StateChanged.
 */
namespace FenveZa.Setup.Controls.Scope.TestMoves
{
    using FenveZa.Common.Devices;
    using FenveZa.Common.Utils.MVVM.Commands;
    using FenveZa.CommsServer;
    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Setup.ViewModels;
    using Gma.System.MouseKeyHook;
    using NLog;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    using WinKeys = System.Windows.Forms.Keys;

    public class TestMoveController : PropertyChangedBase
    {
        private readonly MotionProfileController _motionProfileController;
        private readonly IDevice _device;

        // Defines the hot key sequences for various functions
        private const WinKeys StopKey = WinKeys.F5;
        private const WinKeys JogRevKey = WinKeys.F1;
        private const WinKeys RunRevKey = WinKeys.F2;
        private const WinKeys RunFwdKey = WinKeys.F3;
        private const WinKeys JogFwdKey = WinKeys.F4;

        // Properties to access the Lable of the Hot Keys
        public string StopKeyLabel => StopKey.ToString();
        public string JogRevKeyLabel => JogRevKey.ToString();
        public string RunRevKeyLabel => RunRevKey.ToString();
        public string RunFwdKeyLabel => RunFwdKey.ToString();
        public string JogFwdKeyLabel => JogFwdKey.ToString();

        /// <summary>
        /// Used only by OtherScopeActive.
        /// </summary>
        private FenveZa.Setup.Tools.IToolInfo _parentToolInfo { get; set; }

        private static readonly NLog.ILogger Log = NLog.LogManager.GetCurrentClassLogger();

        public event EventHandler StateChanged;

        /// <summary>
        /// False whenever no device was supplied, because no motion controller exists then.
        /// </summary>
        public bool HasDriveControl => _motionProfileController != null && _motionProfileController.InControl;

        public bool IsMotionPossible => _motionProfileController != null && _motionProfileController.MotionPossible;

        public ProfileSettings Settings { get; }

        public IDevice Device { get; }

        public ICommand StopCommand { get; }
        public ICommand JogFwdCommand { get; }
        public ICommand JogBackCommand { get; }
        public ICommand RunForwardCommand { get; }
        public ICommand RunBackCommand { get; }

        public bool IsOnline => (Device != null && Device.OnlineState == OnlineState.Online);

        /// <summary>
        /// True only when the parent tool is a scope manager whose OtherScopeIsActive returns
        /// true.
        /// </summary>
        public bool OtherScopeActive => (_parentToolInfo != null && _parentToolInfo is IScopeManager) && ((IScopeManager)_parentToolInfo).OtherScopeIsActive();

        /// <summary>
        /// Tooltips combine the localized action with the hotkey, for example "&lt;stop text&gt;
        /// (F5)".
        /// </summary>
        public string StopButtonTip => string.Format("{0} ({1})", Properties.SR.TestMoveController_Stop,
                                                       StopKey.ToString());
        public string JogBackButtonTip => string.Format("{0} ({1})", Properties.SR.TestMoveController_JogBackwards,
                                                       JogRevKey.ToString());
        public string RunBackButtonTip => string.Format("{0} ({1})", Properties.SR.TestMoveController_RunBackwards,
                                                         RunRevKey.ToString());
        public string RunForwardButtonTip => string.Format("{0} ({1})", Properties.SR.TestMoveController_RunForwards,
                                                           RunFwdKey.ToString());
        public string JogForwardButtonTip => string.Format("{0} ({1})", Properties.SR.TestMoveController_JogForwards,
                                                           JogFwdKey.ToString());

        public bool IsRunningForward
        {
            get { return _isRunningForward; }
            private set
            {
                if (value == _isRunningForward) return;
                _isRunningForward = value;
                OnPropertyChanged(nameof(IsRunningForward));
            }
        }

        public bool IsRunningBack
        {
            get { return _isRunningBack; }
            private set
            {
                if (value == _isRunningBack) return;
                _isRunningBack = value;
                OnPropertyChanged(nameof(IsRunningBack));
            }
        }

        public bool IsJoggingForward
        {
            get { return _isJoggingForward; }
            set
            {
                if (value == _isJoggingForward) return;
                _isJoggingForward = value;
                OnPropertyChanged(nameof(IsJoggingForward));
            }
        }

        public bool IsJoggingBack
        {
            get { return _isJoggingBack; }
            set
            {
                if (value == _isJoggingBack) return;
                _isJoggingBack = value;
                OnPropertyChanged(nameof(IsJoggingBack));
            }
        }

        public bool IsTimeout
        {
            // True only when the device is online, its value provider is an IConnection, and that
            // connection reports Timeout.
            get
            {
                if (IsOnline)
                {
                    IConnection conn = Device?.ValueProvider as IConnection;
                    if (conn != null)
                        return conn.Status == ConnectionStatus.Timeout;
                }

                return false;
            }
        }

        public string StatusText
        {
            get { return _statusText; }
            internal set
            {
                if (value == _statusText) return;
                _statusText = value;
                OnPropertyChanged("StatusText");
            }
        }

        public Brush StatusBackgroundColour
        {
            // Green (0, 155, 74) when in control with motion possible, orange when in control but
            // motion is not possible, and dark grey without control. A new brush is built on every
            // read, and the state-change handler raises a notification for this property.
            get
            {
                if (HasDriveControl)
                {
                    return IsMotionPossible ? new SolidColorBrush(Color.FromArgb(255, 00, 155, 74)) : new SolidColorBrush(Colors.Orange);
                }
                return new SolidColorBrush(Colors.DarkGray);
            }
        }

        /// <summary>
        /// Null when there is no device or the device does not provide connection settings; this
        /// makes TakeDriveControl fail.
        /// </summary>
        private ConnectionSettings ConnectionSettings => (Device as IConnectionSettingsProvider)?.Settings;

        private string _statusText = string.Empty;
        private bool _isRunningForward;
        private bool _isRunningBack;
        private bool _isJoggingForward;
        private bool _isJoggingBack;
        /// <summary>
        /// These flags make holding F2 or F3 toggle the run once per press. Key auto-repeat sends
        /// further KeyDown events, which are ignored until the KeyUp clears the flag.
        /// </summary>
        private bool _runForwardButtonHeld;
        private bool _runReverseButtonHeld;
        /// <summary>
        /// Created once in the constructor; the key handlers are attached only while this
        /// controller holds drive control.
        /// </summary>
        private readonly IKeyboardMouseEvents _appHook;

        /// <summary>
        /// With null settings there is no device and no motion controller. The commands are still
        /// created, but every can-execute check returns false because IsMotionPossible is false.
        /// </summary>
        public TestMoveController(ProfileSettings settings, FenveZa.Setup.Tools.IToolInfo parentToolInfo)
        {
            Device = settings?.Device;
            Settings = settings;

            _parentToolInfo = parentToolInfo;

            if (Device != null)
            {
                _motionProfileController = new MotionProfileController();
                _motionProfileController.StateChanged += _motionProfileController_StateChanged;
                // Every online-state change refreshes IsOnline and the status text; going offline
                // also releases control and detaches the hotkeys.
                Device.OnlineStateChanged += delegate (object sender, OnlineState state)
                {
                    OnPropertyChanged(nameof(IsOnline));

                    // If we went offline let's release control.
                    if (state == OnlineState.Offline)
                    {
                        ReleaseDriveControl();
                    }
                    SetStatusText();
                };
            }

            if (Settings != null)
            {
                // Any settings property change resends the whole profile to the motion controller.
                Settings.PropertyChanged += Settings_PropertyChanged;
                ApplySettings();
            }

            StopCommand = new DelegateCommand(OnStop, OnCanStop);
            JogFwdCommand = new DelegateCommand(OnJogFwd, OnCanJogFwd);
            JogBackCommand = new DelegateCommand(OnJogBack, OnCanJogBack);
            RunForwardCommand = new DelegateCommand(OnRunFwd, OnCanRunFwd);
            RunBackCommand = new DelegateCommand(OnRunBackward, OnCanRunBack);

            // Hook.AppEvents from MouseKeyHook reports keyboard events for this application only,
            // not system-wide.
            _appHook = Hook.AppEvents();

            SetStatusText();
        }

        public void ReloadSettings()
        {
            Settings?.ReloadSettings();
        }

        public void OnJogFwd()
        {
        }

        /// <summary>
        /// A jog lasts only while it is held; JogFwdGo starts it and JogFwdStop, called on key
        /// release, stops it. UpdateRunStates sets the jog-forward flag and clears the other three.
        /// </summary>
        public void JogFwdGo()
        {
            if (_motionProfileController != null)
            {
                _motionProfileController.SetNextState(MotionProfileController.T_STATE.JogForward);
                UpdateRunStates(joggingForward: true);
            }
        }

        /// <summary>
        /// This sends Stopped directly and clears the flags, without InternalStop, so releasing a
        /// jog does not save the settings.
        /// </summary>
        public void JogFwdStop()
        {
            if (_motionProfileController != null)
            {
                _motionProfileController.SetNextState(MotionProfileController.T_STATE.Stopped);
                UpdateRunStates();
            }
        }

        public void JogRevGo()
        {
            if (_motionProfileController != null)
            {
                _motionProfileController.SetNextState(MotionProfileController.T_STATE.JogReverse);
                UpdateRunStates(joggingReverse: true);
            }
        }

        public void JogRevStop()
        {
            if (_motionProfileController != null)
            {
                _motionProfileController.SetNextState(MotionProfileController.T_STATE.Stopped);
                UpdateRunStates();
            }
        }

        // This function should only be called by the user pressing the TakeControl button.
        public bool TakeDriveControl()
        {
            var address = ConnectionSettings?.Address;
            var protocol = CreateProtocolObject();

            if (ConnectionSettings != null && protocol != null && address != null && _motionProfileController != null)
            {
                Log.Trace("Starting TakeDriveControl()");
                _motionProfileController.TakeControl(Device, protocol, address);
                EnableHotkeys();
                OnPropertyChanged("HasDriveControl");
                return true;
            }

            Log.Trace("Not taking TakeDriveControl(): not online?");
            OnPropertyChanged("HasDriveControl");
            return false;
        }

        /// <summary>
        /// Also called when the device goes offline. It returns true even when there is no motion
        /// controller to release.
        /// </summary>
        public bool ReleaseDriveControl()
        {
            if (_motionProfileController != null)
            {
                _motionProfileController.ReleaseControl();
                DisableHotkeys();
            }
            OnPropertyChanged("HasDriveControl");
            return true;
        }

        /// <summary>
        /// Precedence is no controller (empty text), then offline (prompt to go online), then the
        /// controller's current state. Stopped and DeadStop share one text, and any state not
        /// listed leaves the text unchanged.
        /// </summary>
        private void SetStatusText()
        {
            if (_motionProfileController == null)
            {
                StatusText = string.Empty;
                return;
            }

            if (!IsOnline)
            {
                StatusText = Properties.SR.TestMoveController_GoOnline;
                return;
            }

            switch (_motionProfileController.CurrentState)
            {
                case MotionProfileController.T_STATE.NoControl:
                    StatusText = Properties.SR.PerformanceTuningNoControlStatus;
                    break;
                case MotionProfileController.T_STATE.DriveTripped:
                    StatusText = Properties.SR.PerformanceTuningDriveTrippedStatus;
                    break;
                case MotionProfileController.T_STATE.DriveDisabled:
                    StatusText = Properties.SR.PerformanceTuningDriveDisabledStatus;
                    break;
                case MotionProfileController.T_STATE.Stopped:
                case MotionProfileController.T_STATE.DeadStop:
                    StatusText = Properties.SR.PerformanceTuningStoppedStatus;
                    break;
                case MotionProfileController.T_STATE.Stopping:
                    StatusText = Properties.SR.PerformanceTuningStoppingStatus;
                    break;
                case MotionProfileController.T_STATE.RunForward:
                    StatusText = Properties.SR.PerformanceTuningRunForwardStatus;
                    break;
                case MotionProfileController.T_STATE.RunReverse:
                    StatusText = Properties.SR.PerformanceTuningRunReverseStatus;
                    break;
                case MotionProfileController.T_STATE.JogForward:
                    StatusText = Properties.SR.PerformanceTuningJogForwardStatus;
                    break;
                case MotionProfileController.T_STATE.JogReverse:
                    StatusText = Properties.SR.PerformanceTuningJogReverseStatus;
                    break;
            }
        }

        /// <summary>
        /// Copies all seven profile values every time, so changing any single setting resends the
        /// whole profile. Settings is known to be non-null here, because the callers are the
        /// constructor's null-guarded block and the PropertyChanged handler.
        /// </summary>
        private void ApplySettings()
        {
            if (_motionProfileController != null)
            {
                _motionProfileController.CycleTime = Settings.ProfileCycleTime;
                _motionProfileController.ProfileSpeedValue = Settings.RunReference;
                _motionProfileController.JogSpeedValue = Settings.JogReference;
                _motionProfileController.BiPolar = Settings.BiPolar;
                _motionProfileController.AccelTime = Settings.SecondsAccelToRef;
                _motionProfileController.DecelTime = Settings.SecondsDecelFromRef;
                _motionProfileController.SrampPercent = Settings.SRampPercentage;
            }
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplySettings();
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the motion controller's thread waits until the UI
        /// refresh and StateChanged handlers finish. ForceCommandRefresh must run on the UI thread
        /// for bound buttons to re-query their state.
        /// </summary>
        private void _motionProfileController_StateChanged(MotionProfileController.T_STATE state)
        {
            // Call back is from a different thread, use the dispatcher.
            Application.Current.Dispatcher.Invoke(delegate
            {
                SetStatusText();
                OnPropertyChanged(nameof(HasDriveControl));
                OnPropertyChanged(nameof(IsMotionPossible));
                OnPropertyChanged(nameof(StatusBackgroundColour));
                ForceCommandRefresh();
                // Raise event.
                StateChanged?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Stop also requires the device to be online, whereas run and jog only check
        /// IsMotionPossible.
        /// </summary>
        private bool OnCanStop()
        {
            return IsOnline && IsMotionPossible;
        }

        private void OnStop()
        {
            InternalStop();
            UpdateRunStates();
        }

        private bool OnCanRunBack()
        {
            return IsMotionPossible;
        }

        /// <summary>
        /// Acts as a toggle: when already running back, the call goes through StopCommand, which
        /// stops, saves settings and clears flags. Otherwise it requests RunReverse and marks only
        /// the reverse-run flag.
        /// </summary>
        private void OnRunBackward()
        {
            if (IsRunningBack)
            {
                StopCommand.Execute(EventArgs.Empty);
                return;
            }
            _motionProfileController?.SetNextState(MotionProfileController.T_STATE.RunReverse);
            UpdateRunStates(runningReverse: true);
        }

        private bool OnCanRunFwd()
        {
            return IsMotionPossible;
        }

        /// <summary>
        /// Mirrors OnRunBackward for the forward direction.
        /// </summary>
        private void OnRunFwd()
        {
            if (IsRunningForward)
            {
                StopCommand.Execute(EventArgs.Empty);
                return;
            }

            _motionProfileController?.SetNextState(MotionProfileController.T_STATE.RunForward);
            UpdateRunStates(runningForward: true);
        }

        private bool OnCanJogFwd() => IsMotionPossible;

        private bool OnCanJogBack() => IsMotionPossible;

        private void OnJogBack()
        {
        }

        /// <summary>
        /// Maps the connection's protocol to a comms-server protocol. RTU uses the COM port and a
        /// baud value cast to the comms-server enum. Unknown asks CustomProtocolManager by address
        /// and falls back to default RTU. NotSet, missing settings or any other value give null,
        /// which makes TakeDriveControl fail.
        /// </summary>
        private FenveZa.CommsServer.Protocol CreateProtocolObject()
        {
            var protocol = FenveZa.Connection.Protocol.NotSet;
            protocol = ConnectionSettings?.Protocol ?? protocol;

            switch (protocol)
            {
                case FenveZa.Connection.Protocol.RTU: return CommsServer.Protocol.RTUProtocol(ConnectionSettings.ComPort, (CommsServer.BaudRate.T_BAUD_RATE)ConnectionSettings.BaudRateEnumValue);
                case FenveZa.Connection.Protocol.Ethernet: return CommsServer.Protocol.EthernetProtocol();
                case FenveZa.Connection.Protocol.BluetoothLE: return CommsServer.Protocol.BluetoothLEProtocol();
                case FenveZa.Connection.Protocol.Unknown:
                    return CustomProtocolManager.GetProtocolForAddress(ConnectionSettings.Address) ?? CommsServer.Protocol.DefaultRTUProtocol();
            }

            return null;
        }

        /// <summary>
        /// Clears only the run flags, so callers follow this with UpdateRunStates to clear the jog
        /// flags too. Settings are saved on every stop, which is when edited profile values get
        /// written to the store.
        /// </summary>
        private void InternalStop()
        {
            if (_motionProfileController != null)
            {
                _motionProfileController.SetNextState(MotionProfileController.T_STATE.Stopped);
            }
            IsRunningBack = false;
            IsRunningForward = false;

            if (Settings != null)
            {
                Settings.SaveSettings();
            }
        }

        /// <summary>
        /// Walks every public property of type ICommand, namely the five commands, and raises
        /// CanExecuteChanged on each one that is a DelegateCommand. This lets bound buttons
        /// re-evaluate after a motion state change.
        /// </summary>
        private void ForceCommandRefresh()
        {
            foreach (PropertyInfo propertyInfo in GetType().GetProperties())
            {
                if (propertyInfo.PropertyType == typeof(ICommand))
                {
                    DelegateCommand command = propertyInfo.GetValue(this) as DelegateCommand;
                    if (command != null)
                    {
                        command.RaiseCanExecuteChanged();
                    }
                }
            }
        }

        // Hot key functions 
        private void EnableHotkeys()
        {
            // Handlers are detached in DisableHotkeys, which ReleaseDriveControl calls.
            _appHook.KeyDown += AppHookKeyDown;
            _appHook.KeyUp += AppHookKeyUp;
        }

        private void DisableHotkeys()
        {
            _appHook.KeyDown -= AppHookKeyDown;
            _appHook.KeyUp -= AppHookKeyUp;
        }

        private void AppHookKeyUp(object sender, System.Windows.Forms.KeyEventArgs keyEventArgs)
        {
            // F5 stops on release as well as on press. Releasing F1 or F4 ends the jog. Releasing
            // F2 or F3 only clears the held flag, so a run continues until it is toggled or
            // stopped.
            switch (keyEventArgs.KeyData)
            {
                case StopKey:
                    StopCommand.Execute(null);
                    break;
                case JogRevKey:
                    JogRevStop();
                    break;
                case RunRevKey:
                    _runReverseButtonHeld = false;
                    break;
                case RunFwdKey:
                    _runForwardButtonHeld = false;
                    break;
                case JogFwdKey:
                    JogFwdStop();
                    break;
            }
        }

        private void AppHookKeyDown(object sender, System.Windows.Forms.KeyEventArgs keyEventArgs)
        {
            // F1 and F4 call the jog-start method on every auto-repeated KeyDown, resending the
            // jog state while the key is held. F2 and F3 run their commands only on the first
            // KeyDown of a press.
            switch (keyEventArgs.KeyData)
            {
                case StopKey:
                    StopCommand.Execute(null);
                    break;
                case JogRevKey:
                    JogRevGo();
                    break;
                case RunRevKey:
                    if (!_runReverseButtonHeld)
                    {
                        RunBackCommand.Execute(null);
                        _runReverseButtonHeld = true;
                    }
                    break;
                case RunFwdKey:
                    if (!_runForwardButtonHeld)
                    {
                        RunForwardCommand.Execute(null);
                        _runForwardButtonHeld = true;
                    }
                    break;
                case JogFwdKey:
                    JogFwdGo();
                    break;
            }
        }

        /// <summary>
        /// Every argument defaults to false, so a call with no arguments clears all four flags, and
        /// naming one flag sets it while clearing the other three.
        /// </summary>
        private void UpdateRunStates(bool joggingReverse = false, bool runningReverse = false, bool runningForward = false, bool joggingForward = false)
        {
            IsJoggingBack = joggingReverse;
            IsRunningBack = runningReverse;
            IsRunningForward = runningForward;
            IsJoggingForward = joggingForward;
        }
    }
}
