/*
 * Contract for a project that holds a set of devices, exposes them as a visual structure and
 * reports property changes. Paired events bracket loading, saving and closing. Further events
 * report devices being added, deleted, reloaded or made current. The methods cover the file life
 * cycle, taking devices online and offline with option values, and editing the device list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Connection;
using FenveZa.Core.Data;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity.Archiving;
using FenveZa.Virgo.ProjectActivity.Drives.Events;

namespace FenveZa.Virgo.ProjectActivity
{
    /// <summary>
    /// A project holding a set of devices.
    /// </summary>
    public interface IProject : IVisualStructureProvider, INotifyPropertyChanged
    {
        #region Events
        event EventHandler Loading;
        event EventHandler Loaded;
        /// <summary>
        /// Closing passes a CancelEventArgs, whose Cancel flag gives a handler the means to ask
        /// that the close not go ahead.
        /// </summary>
        event CancelEventHandler Closing;
        event EventHandler Closed;
        event EventHandler Saving;
        event EventHandler Saved;
        event EventHandler<DeviceAddedEventArgs> DeviceAdded;
        event EventHandler<DeviceDeletedEventArgs> DeviceDeleted;
        event EventHandler<DeviceReloadedEventArgs> DeviceReloaded;
        event EventHandler<CurrentDeviceChangedEventArgs> CurrentDeviceChanged;
        #endregion

        #region Properties
        string Name { get; set; }

        Guid Guid { get; set; }

        DateTime CreationDateTime { get; set; }

        string Description { get; set; }

        string Author { get; set; }

        string Notes { get; set; }

        string Location { get; set; }

        Uri ImageUri { get; }

        CTItemCollection Children { get; }

        MetaData Meta { get; }

        bool IsLoading { get; }

        bool IsSaving { get; }

        string WorkingDirectory { get; }

        string ProjectFileName { get; }

        bool IsEditable { get; }

        bool IsUserSaved { get; }

        int NumberOfDevices { get; }

        IEnumerable<IDevice> Devices { get; }

        IDevice CurrentDevice { get; set; }

        bool IsAnyDeviceOnline { get; }
        #endregion

        #region Methods
        bool Load(string filename);

        bool Load(string filename, IProjectArchiver archiver);

        bool Close();

        void Save();

        void SaveAs(string projectParentAndFilename);

        bool Delete();

        DateTime GetFileLastSaveTime();

        void LogRecentFileActivity();

        CommsAddress GetNextCommsAddress(Protocol protocol, int comPort = 0);

        void RebuildTree();

        bool GoOnline(ProjectOnlineOptions options);

        /// <summary>
        /// Takes ProjectOfflineOptions, a flags enum whose values can be combined, plus a separate
        /// choice for non-volatile saving.
        /// </summary>
        bool GoOffline(ProjectOfflineOptions options, ProjectOfflineNVsaveOptions saveOptions);

        void AddDrive(IDevice drive);

        void DeleteDrive(IDevice drive);

        /// <summary>
        /// Unlike AddDrive and DeleteDrive, reloading reports its outcome as a bool.
        /// </summary>
        bool ReloadDrive(IDevice drive);
        #endregion
    }
}
