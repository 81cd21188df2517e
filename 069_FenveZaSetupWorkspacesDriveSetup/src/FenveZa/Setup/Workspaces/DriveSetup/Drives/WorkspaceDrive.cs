using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.DeviceSupport.Diagnostics;
using FenveZa.Devices;
using FenveZa.Diagnostics;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Nameplate;
using FenveZa.Setup.Services.Communications;
using FenveZa.Setup.Settings;
using FenveZa.Setup.Tools;
using FenveZa.Setup.ViewModels;
using FenveZa.Setup.Workspaces.DriveSetup.Nameplate;
using FenveZa.Setup.Workspaces.DriveSetup.Tools;
using NLog;

namespace FenveZa.Setup.Workspaces.DriveSetup.Drives
{
  /// <summary>
  ///   Represents a drive within the Drive Setup workspace.
  /// </summary>
  public abstract class WorkspaceDrive : PropertyChangedBase, IWorkspaceDrive
  {
    #region Fields

    /// <summary>
    ///   The logger
    /// </summary>
    protected static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    ///   List of parameters to clear when the application mode changes.
    /// </summary>
    private readonly List<string> _settingsToClearOnModeChange = new List<string>
    {
      "InitialAutoCalculateAMCSpeedClamp", "AutoCalculateAMCSpeedClamp"
    };

    private IDevice _device;

    private INameplateManager _nameplateManager;
    private ISettingsProvider _settingsProvider;

    #endregion


    /// <summary>
    ///   Abstract methods to open and close tools for work space driver
    /// </summary>
    /// <param name="toolInfo">The tool information.</param>
    public abstract bool OpenTool(IToolInfo toolInfo);

    public abstract bool CloseTool(IToolInfo toolInfo);

    #region Constructors

    /// <summary>
    ///   Initializes a new instance of the <see cref="WorkspaceDrive" /> class.
    /// </summary>
    /// <param name="device">The device.</param>
    protected WorkspaceDrive(IDevice device)
    {
      Device = device;

      // Cached once for clearing settings on mode change; the SettingsProvider property instead
      // looks the settings up again on each read.
      _settingsProvider = SettingsManager.GetDeviceSettings(device);

      // A failure to read drive health is logged and not rethrown, so construction goes on and
      // DriveHealth stays null.
      try
      {
        DriveHealth = device.GetDriveHealth();
      }
      catch (Exception e)
      {
        Logger.Error(e);
      }

      AppCommsOperations = SystemInstances.GetRequiredInstance<IAppCommsOperations>();

      // add to handle configuration state change to check the tools available for this device
      Device.ConfigurationStateChanged += OnDeviceConfigurationStateChanged;

      // add to handle if drive taken online (i.e. ensure correct tools shown if drive config state is unknown
      Device.OnlineStateChanged += OnDeviceOnlineStateChanged;

      // add to handle changing of mode, trip action etc (i.e. to ensure correct monitors, tools etc are shown)
      // add to handle mode change and slot change
      Device.PropertyChanged += OnDevicePropertyChanged;
    }

    private void OnDeviceConfigurationStateChanged(ConfigurationState state)
    {
      CheckDriveConfiguration?.Invoke(this, EventArgs.Empty);
    }

    private void OnDeviceOnlineStateChanged(object sender, OnlineState state)
    {
      // Going offline does not recheck the tools; every other state change does, not only a
      // change to Online.
      if (state == OnlineState.Offline) { return; }

      CheckDriveConfiguration?.Invoke(this, EventArgs.Empty);
    }

    private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      switch (args.PropertyName)
      {
        case "Mode":
        case "Slots":
          {
            // Settings are cleared before subscribers recheck the configuration, so tools
            // rebuilt for the new mode do not see values kept for the old one.
            if (args.PropertyName == "Mode") { ClearSettingsOnModeChange(); }

            CheckDriveConfiguration?.Invoke(this, EventArgs.Empty);
            break;
          }
      }
    }

    #endregion

    #region Properties

    public abstract string DeviceDataFolder { get; }

    /// <summary>
    /// Null when the device does not provide connection settings.
    /// </summary>
    public ConnectionSettings ConnectionSettings => Device is IConnectionSettingsProvider provider ? provider.Settings : null;

    /// <summary>
    ///   Gets the application command's operations.
    /// </summary>
    protected IAppCommsOperations AppCommsOperations { get; }


    public IDevice Device
    {
      get => _device;

      private set
      {
        // The equality guard keeps PropertyChanged from firing when the same device is assigned
        // again.
        if (Equals(value, _device))
        {
          return;
        }

        _device = value;
        OnPropertyChanged();
      }
    }


    public IDriveHealth DriveHealth { get; }

    /// <summary>
    ///   Gets the nameplate manager.
    /// </summary>
    public INameplateManager NameplateManager
    {
      get => _nameplateManager;

      private set
      {
        if (Equals(value, _nameplateManager))
        {
          return;
        }

        _nameplateManager = value;
        OnPropertyChanged();
      }
    }


    /// <summary>
    ///   Occurs when the drive configuration should be checked and driveTools perhaps updated.
    /// </summary>
    public event EventHandler CheckDriveConfiguration;

    /// <summary>
    ///   Occurs when the device is defaulted.
    /// </summary>
    public event EventHandler Defaulted;

    /// <summary>
    ///   Gets the tools list.
    /// </summary>
    public IToolCollection Tools { get; protected set; }

    /// <summary>
    ///   Gets the monitors
    /// </summary>
    public IMonitorCollection Monitors { get; protected set; }


    public virtual ISettingsProvider SettingsProvider => SettingsManager.GetDeviceSettings(Device);

    public object Header { get; set; }

    #endregion

    /// <summary>
    ///   Cleans up the open tool driveTools
    /// </summary>
    public void CloseTools()
    {
      foreach (var driveToolInfo in Tools.OfType<ToolInfoBase>()) { driveToolInfo.ClearTool(); }
    }

    /// <summary>
    ///   Goes drive online
    /// </summary>
    /// <param name="complete">The action to perform once the drive goes online.</param>
    public virtual bool GoOnline(Action<bool> complete)
    {
      return AppCommsOperations.SetDriveOnline(Device, complete);
    }

    /// <summary>
    ///   Goes drive offline
    /// </summary>
    /// <param name="complete">The action to perform once the drive goes offline.</param>
    public virtual bool GoOffline(Action<bool> complete)
    {
      // Unlike GoOnline, going offline completes here, so the callback runs at once with the same
      // result that is returned.
      var setDriveOfflineResult = AppCommsOperations.SetDriveOffline(Device);
      complete?.Invoke(setDriveOfflineResult);

      return setDriveOfflineResult;
    }

    /// <summary>
    ///   Downloads offline parameters to drive.
    /// </summary>
    /// <param name="complete">The action to perform once the drive is downloaded.</param>
    public virtual bool Download(Action<bool> complete)
    {
      return InternalDownload(Device, complete);
    }

    /// <summary>
    ///   Uploads online parameters from the drive.
    /// </summary>
    /// <param name="complete">The action to perform once the drive is uploaded.</param>
    public virtual bool Upload(Action<bool> complete)
    {
      return AppCommsOperations.UploadOnlineParameters(Device, complete);
    }

    /// <summary>
    ///   Resets the drive.
    /// </summary>
    /// <param name="silent">The it is silent.</param>
    public virtual bool Reset(bool silent = true)
    {
      return AppCommsOperations.ResetDrive(Device, silent);
    }

    public virtual bool Save(bool silent = true)
    {
      return AppCommsOperations.Save(Device, silent);
    }

    /// <summary>
    ///   Defaults the device
    /// </summary>
    /// <returns>True if drive is successfully defaulted</returns>
    public virtual bool Default()
    {
      // A null device counts as a failed default; Defaulted is raised only when the device reports
      // success.
      if (Device?.Default(Device.Region) ?? false)
      {
        RaiseDefaultedEvent();
        return true;
      }

      return false;
    }

    /// <summary>
    /// The return value only says whether the download was started. Going online follows only after
    /// a successful download, and reset then save only after going online; the Reset and Save
    /// results are ignored.
    /// </summary>
    public bool DownloadAndGoOnline(bool reset = true, bool save = true)
    {
      if (Download(bDownloadComplete =>
      {
        if (bDownloadComplete)
        {
          if (GoOnline(bGoneOnline =>
          {
            if (bGoneOnline)
            {
              if (reset) { Reset(); }
              if (save) { Save(); }
            }
          }))
          {
            // Logged when the go-online request is accepted, not when the drive is actually
            // online.
            Logger.Trace("Download complete - setting online");
          }
        }
      })) { return true; }

      return false;
    }

    protected bool InternalDownload(IDevice device, Action<bool> complete)
    {
      return AppCommsOperations.DownloadOfflineParameters(device, complete);
    }


    /// <summary>
    ///   Raises the <see cref="Defaulted" /> event.
    /// </summary>
    protected void RaiseDefaultedEvent() => Defaulted?.Invoke(this, EventArgs.Empty);

    private void ClearSettingsOnModeChange()
    {
      foreach (var setting in _settingsToClearOnModeChange)
      {
        _settingsProvider.ClearSetting(setting, SettingContext.Device);
      }
    }

    #region Monitors

    /// <summary>
    ///   Gets the monitor state.
    /// </summary>
    public MonitorState State => Monitors.State;

    /// <summary>
    ///   Gets or sets the monitor layout.
    /// </summary>
    public MonitorLayout Layout
    {
      get => Monitors.Layout;
      set => Monitors.Layout = value;
    }

    /// <summary>
    ///   Starts the drive monitoring
    /// </summary>
    public void StartMonitoring()
    {
      Monitors.StartMonitoring();
    }

    /// <summary>
    ///   Stops the drive monitoring
    /// </summary>
    public void StopMonitoring()
    {
      // The null check lets Dispose call this when no monitors were ever assigned.
      Monitors?.StopMonitoring();
    }

    #endregion

    /// <summary>
    ///   Releases unmanaged and - optionally - managed resources
    /// </summary>
    public virtual void Dispose()
    {
      if (Device != null)
      {
        Device.ConfigurationStateChanged -= OnDeviceConfigurationStateChanged;
        Device.OnlineStateChanged -= OnDeviceOnlineStateChanged;
        Device.PropertyChanged -= OnDevicePropertyChanged;
      }

      CheckDriveConfiguration = null;

      NameplateManager?.Dispose();

      // Monitoring is stopped and tools are closed while Monitors and Tools are still set; the
      // references are cleared only afterwards.
      StopMonitoring();
      CloseTools();

      // Clearing Device raises PropertyChanged with a null device for any listeners.
      Device = null;
      Tools = null;
      Monitors = null;
    }


    /// <summary>
    ///   Initialises the nameplate manager.
    /// </summary>
    public virtual void Initialise()
    {
      // The manager created here is disposed in Dispose.
      NameplateManager = new EncoderNameplateManager(this);
    }
  }
}
