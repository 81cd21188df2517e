/*
 * Declares one drive in the workspace: its device, connection settings, health, data folder,
 * tools, monitors, settings and nameplate manager. It also covers opening and closing tools and
 * transfer actions. GoOnline, GoOffline, Download and Upload take a callback that is given a bool.
 * DownloadAndGoOnline, Reset and Save take flags with defaults: reset and save on, silent on.
 * Events announce configuration checks and defaulting.
 */
namespace FenveZa.Setup.Tools {

    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Diagnostics;
    using FenveZa.Setup.Monitoring;
    using FenveZa.Setup.Nameplate;
    using FenveZa.Setup.Settings;
    using System;
    using System.ComponentModel;
    public interface IWorkspaceDrive : INotifyPropertyChanged, IDisposable {
        ConnectionSettings ConnectionSettings { get; }
        event EventHandler CheckDriveConfiguration;
        event EventHandler Defaulted;
        IDevice Device { get; }
        IDriveHealth DriveHealth { get; }
        string DeviceDataFolder { get; }
        IToolCollection Tools { get; }
        IMonitorCollection Monitors { get; }
        ISettingsProvider SettingsProvider { get; }
        INameplateManager NameplateManager { get; }
        bool OpenTool(IToolInfo toolInfo);
        bool CloseTool(IToolInfo toolInfo);
        void CloseTools();
        bool DownloadAndGoOnline(bool reset = true, bool save = true);
        bool GoOnline(Action<bool> complete);
        bool GoOffline(Action<bool> complete);
        bool Download(Action<bool> complete);
        bool Upload(Action<bool> complete);
        bool Reset(bool silent = true);
        bool Save(bool silent = true);
        bool Default();
    }
}
