/*
 * Combines the new-drive settings with dialog validity and change notification, and adds a drive
 * type classifier, a comms address, a baud rate and an event carrying ClassifierChangedEventArgs.
 */
using System;
using System.ComponentModel;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Dialogs.Events;
using FenveZa.Connection;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Contexts
{
    public interface INewDriveDialogContext : INewDriveContext, IDialogContext, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Settable here, while CommsAddress and BaudRate below can only be read through this
        /// interface.
        /// </summary>
        IClassifier DriveTypeClassifier { get; set; }

        CommsAddress CommsAddress { get; }

        int BaudRate { get; }

        #endregion

        #region Events

        event EventHandler<ClassifierChangedEventArgs> ClassifierChanged;

        #endregion
    }
}
