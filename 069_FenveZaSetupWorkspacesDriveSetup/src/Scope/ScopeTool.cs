/*
 * Hosts a scope control for a device and, when the tool info supports tuning, a test-move
 * controller and the info for a tuning side panel. Construction and device changes supply a scope
 * definition and a parameter-based channel device to SetupControl. SetupControl creates the tuning
 * objects, rebuilds the tab collection once device, definition and tool info are all present, and
 * gives the scope control its manager and definition defaulter. Drive-mode changes reload or
 * create the tuning objects, or release drive control and drop them when tuning is no longer
 * supported. Closing depends on drive control: a normal close asks the user to confirm release,
 * while a forced close stops test moves and recording.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using QuaneniaSoftware.Windows.Controls;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Scope;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Controls.Scope;
using FenveZa.Setup.Controls.Scope.Tabs;
using FenveZa.Setup.Controls.Scope.Tabs.Tuning;
using FenveZa.Setup.Controls.Scope.Tabs.Tuning.Models;
using FenveZa.Setup.Controls.Scope.TestMoves;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Tuning.Performance;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Performance;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope.Panels;


namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope
{
    /// <summary>
    /// Provides a scope monitoring and diagnosis tool.
    /// </summary>
    public partial class ScopeTool : IDefaultScopeDefinition
    {
        private ChannelDevice _channelDevice;
        private ScopeDefinition _scopeDefinition;
        private ScopeTabCollection _tabs;
        private TestMoveController _testMoveController;
        /// <summary>
        /// Set once in the constructor; it is the scope manager, the source of default definitions
        /// and the parent linked into each definition.
        /// </summary>
        private readonly ScopeToolInfoBase _scopeToolInfo;
        private TuningPanelToolInfo _tuningPanel;

        public ChannelDevice ChannelDevice
        {
            get => _channelDevice;
            private set
            {
                if (Equals(value, _channelDevice)) return;
                _channelDevice = value;
                OnPropertyChanged(nameof(ChannelDevice));
            }
        }

        public ScopeDefinition ScopeDefinition
        {
            get => _scopeDefinition;
            private set
            {
                if (Equals(value, _scopeDefinition)) return;
                _scopeDefinition = value;
                OnPropertyChanged(nameof(ScopeDefinition));
            }
        }

        public ScopeTabCollection Tabs
        {
            get => _tabs;
            private set
            {
                if (Equals(value, _tabs)) return;
                _tabs = value;
                OnPropertyChanged(nameof(Tabs));
            }
        }

        public TestMoveController TestMoveController
        {
            get => _testMoveController;
            private set
            {
                if (Equals(value, _testMoveController)) return;
                _testMoveController = value;
                OnPropertyChanged(nameof(TestMoveController));
            }
        }
        public TuningPanelToolInfo TuningPanel
        {
            get => _tuningPanel;
            private set
            {
                if (Equals(value, _tuningPanel)) return;
                _tuningPanel = value;
                OnPropertyChanged(nameof(TuningPanel));
            }
        }

        internal ScopeTool(ScopeToolInfoBase info, ScopeDefinition definition) : base(info)
        {
            _scopeToolInfo = info;
            ScopeDefinition = definition;
            // The definition is dereferenced here, so the constructor needs a non-null one.
            ScopeDefinition.ParentToolInfo = _scopeToolInfo;
            InitializeComponent();
            SetupControl();
        }

        /// <summary>
        /// Asks the scope control for its definition instead of returning the ScopeDefinition
        /// property.
        /// </summary>
        public ScopeDefinition GetScopeDefinition() => ScopeControl.GetScopeDefinition();

        #region BaseToolUserControl overrides

        protected override Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            // Replacing or removing a device clears the channel device and definition, so a new
            // device gets a fresh default; when the first device arrives, the constructor's
            // definition is kept.
            if (oldDevice != null)
            {
                ChannelDevice = null;
                ScopeDefinition = null;
            }

            if (newDevice != null)
            {
                // ConfigModel.Create now uses CreateValue, so config entries backed by an
                // IParameter get a parameter value model and all others get null.
                ConfigModel.Create = CreateValue;
                ChannelDevice = new ParameterDevice(newDevice);
                if (ScopeDefinition == null)
                {
                    // As in the constructor, the definition records over its tool's connection.
                    ScopeDefinition = _scopeToolInfo?.CreateDefaultDefinition(newDevice);
                    if (ScopeDefinition != null) ScopeDefinition.ParentToolInfo = _scopeToolInfo;
                }
                // Reinitialize Control with new definition now that Device is non-null
                SetupControl();
            }

			return base.OnDeviceChanged(oldDevice, newDevice);
        }

        public override Task OnDriveModeChanged()
        {
            // Tabs are rebuilt first; SetupTabs reads only the channel device, the definition and
            // the tool info, not the tuning objects.
            SetupTabs();
            if (_scopeToolInfo?.SupportsTuning() ?? false)
            {
                // An existing controller is kept and only reloads its settings, and TuningPanel is
                // left as is; both are created only when no controller exists.
                if (TestMoveController != null) TestMoveController.ReloadSettings();
                else
                {
					TestMoveController = new TestMoveController(new ProfileSettings(Device), ToolInfo);
					TuningPanel = new TuningPanelToolInfo(this);
				}
            }
            else
            {
                if (TestMoveController != null)
                {
                    // Drive control is released before the controller reference is dropped.
                    if (TestMoveController.HasDriveControl) TestMoveController.ReleaseDriveControl();
                    TestMoveController = null;
                }

                if (TuningPanel != null)
                {
                    TuningPanel = null;
                }
            }
			return base.OnDriveModeChanged();
        }
        #endregion BaseToolUserControl overrides

        private void SetupControl()
        {
            // Each call with tuning support and a device replaces any existing controller and
            // panel info with new instances.
            if ((_scopeToolInfo?.SupportsTuning() ?? false) && Device != null)
            {
                TestMoveController = new TestMoveController(new ProfileSettings(Device), ToolInfo);
                TuningPanel = new TuningPanelToolInfo(this);
            }
            SetupTabs();

            if (ScopeControl != null)
            {
                if (_scopeToolInfo != null)
                {
                    ScopeControl.ScopeManager = _scopeToolInfo;

                    // Saves the tool info when its scope file is not on disk yet; an existing file
                    // is not rewritten here.
                    if (!File.Exists(_scopeToolInfo.FileScope.FileInfo.FullName)) _scopeToolInfo.Save();
                }

                // This tool is the scope control's IDefaultScopeDefinition.
                ScopeControl.ScopeDefinitionDefaulter = this;
            }
        }

        private void SetupTabs()
        {
            // Unless all three are set, Tabs keeps its previous collection; the flag is true only
            // for a PerformanceTuningToolInfo.
            if (ChannelDevice != null && ScopeDefinition != null && ToolInfo != null)
                Tabs = new ScopeTabCollection().Default(ChannelDevice, ScopeDefinition, ToolInfo is PerformanceTuningToolInfo);
        }

        private static ConfigValueModel CreateValue(ConfigModel perfConfig)
        {
            // Only parameter-backed config objects get a value model; for anything else the result
            // is null.
            if (perfConfig.BaseObject is IParameter para)
                return new ConfigParameterValueModel(perfConfig, para);
            return null;
        }

        public override void OnControlClosed()
        {
            // The tool info is saved before the forced close request, which stops test moves and
            // recording without asking.
            if (ToolInfo is ScopeToolInfoBase tool) tool.Save();
            if (TuningPanel != null) TuningPanel.ClearTool();
            OnCloseRequested(force: true);
        }

		public override void OnControlFocus()
		{
			base.OnControlFocus();
		}

		public override void OnControlUnfocused()
		{
			base.OnControlUnfocused();
		}

		/// <summary>
		/// Closing is blocked only while a controller holds drive control; with no controller the
		/// tool can always close.
		/// </summary>
		public override bool OnCanClose() => !(TestMoveController?.HasDriveControl ?? false);

        public override bool HelpUserToAllowClose()
        {
            // Hasn't requested drive control or shouldn't care about it and just let the user close. 
            if (OnCanClose()) return true;
            // The only valid of this should be if the drive is no longer connected. We shouldn't be able to see this window then. Just close it if there is actually a drive connection
            if (Device.ConfigurationState == ConfigurationState.Disconnected)
            {
                // For a disconnected device, test moves and recording stop without prompts and the
                // close is allowed.
                StopScope();
                StopTestMoves();
                return true;
            }
            return OnCloseRequested();
        }


        public override bool OnCloseRequested(bool force = false)
        {
            if (force)
            {
                StopTestMoves();
                StopScope();
            }
            else
            {
                if (!OnCanClose())
                {
                    // A timed-out controller gets a warning prompt and any other held control gets
                    // a stop prompt. OK closes through the forced path, which returns true, and
                    // Cancel shows the Test Moves tab and returns false.
                    if (TestMoveController?.IsTimeout ?? false)
                    {
                        if (ThemedMessageBox.Show(Properties.SR.ScopeTool_CloseInTimeout,
                            Properties.SR.ScopeTool_ReleaseControl, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                        {
                            return OnCloseRequested(true);
                        }
                        SelectTestMovesTab();
                        return false;
                    }
                    if (ThemedMessageBox.Show(Properties.SR.ScopeTool_ReleaseOnClose,
                        Properties.SR.ScopeTool_ReleaseControl, MessageBoxButton.OKCancel, MessageBoxImage.Stop) == MessageBoxResult.OK)
                    {
                        return OnCloseRequested(true);
                    }
                    SelectTestMovesTab();
                    return false;
                }
                return true;
            }
            return true;
        }

        private void StopTestMoves()
        {
            if (TestMoveController?.HasDriveControl ?? false)
            {
                Logger.Warn("ScopeTool being closed whilst still having control of the drive. Forcing Release");
                TestMoveController.ReleaseDriveControl();
                // Polls every 10 ms for at most 10 seconds; if control is still held after that,
                // the method returns anyway.
                var waitEnd = DateTime.Now.AddSeconds(10);
                while (TestMoveController.HasDriveControl && DateTime.Now < waitEnd)
                {
                    Dispatcher.Invoke(() => { });
                    Thread.Sleep(10);
                }
            }
        }

        private void StopScope()
        {
            // Recording is stopped only if it is running, and the stop is reported as
            // user-initiated.
            if (ScopeControl != null && ScopeControl.IsRecording) ScopeControl.StopRecording(StopRecordingReason.USER_INITIATED);
        }

        private void SelectTestMovesTab()
        {
            // If no Test Moves tab exists, the current selection stays.
            if (Tabs.FirstOrDefault(t => t is TestMovesTab) is TestMovesTab tab)
                Tabs.SelectedTab = tab;
        }

        public void Default(IDevice device)
        {
            // Replaces the definition with a device default, then SetupControl rebuilds tabs and,
            // when tuning is supported, creates new tuning objects.
            ScopeDefinition = _scopeToolInfo.CreateDefaultDefinition(device);
            SetupControl();
        }
    }
}
