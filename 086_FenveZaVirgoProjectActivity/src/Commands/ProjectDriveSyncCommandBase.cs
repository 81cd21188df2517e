/*
 * Base class for commands that move values between a project drive and the connected drive that
 * matches it. Execution accepts only an IDrive parameter. An unpaired Bluetooth drive gets an
 * error dialog; any other drive is passed to the subclass's DoTransfer. Subclasses get helpers
 * that find a device's online and offline counterparts and its parameter file, and that test
 * whether project and online configurations match. A shared MessageStringBuilder gathers transfer
 * errors into one result message.
 */
using System;
using System.Text;
using System.Windows;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.CommsServer;
using FenveZa.Common.Utils.General;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Virgo.ProjectActivity.Strings;
using NLog;

namespace FenveZa.Virgo.ProjectActivity.Commands
{
    public abstract class ProjectDriveSyncCommandBase : Command
    {
        /// <summary>
        /// The Logger for this class.
        /// </summary>
        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// There is one builder per command instance, so errors from an earlier run remain until
        /// Clear is called.
        /// </summary>
        protected MessageStringBuilder MessageString;
        
        /// <summary>
        /// This MEF import may stay null when nothing is exported, and GetOnlineDevice then returns
        /// null for offline devices.
        /// </summary>
        [System.ComponentModel.Composition.Import(AllowDefault = true)]
        protected System.Lazy<IConnectedDriveFinder> ConnectedDriveFinder = null;

        /// <summary>
        /// Once any error is added, Title gives the error title and ToString gives the collected
        /// error lines instead of the success text.
        /// </summary>
        protected class MessageStringBuilder
        {
            private readonly StringBuilder _stringbuilder;

            public bool HasError { get; private set; }

            public bool IsUpload { get; set; }

            public string Title {
                get { return HasError ? SR.MessageStringBuilder_Title_Error : SR.MessageStringBuilder_Title_Success; }
            }

            public MessageStringBuilder()
            {
                _stringbuilder = new StringBuilder();
            }

            public void AddError(string errorstring)
            {
                HasError = true;
                _stringbuilder.AppendLine(errorstring);
            }

            public void Clear()
            {
                HasError = false;
                _stringbuilder.Clear();
            }

            /// <summary>
            /// With no errors, the text depends on IsUpload, which Clear does not reset.
            /// </summary>
            public override string ToString()
            {
                if(HasError) { return _stringbuilder.ToString(); }
                else { return IsUpload ? SR.MessageStringBuilder_UploadNoErrors : SR.MessageStringBuilder_DownloadNoErrors; }
            }
        }

        protected ProjectDriveSyncCommandBase(string text, string name, Type ownerType, string tooltip) : base(text, name, ownerType, tooltip)
        {
            MessageString = new MessageStringBuilder();
        }

        /// <summary>
        /// Availability and enablement use the same single test: the parameter must itself be an
        /// IDrive.
        /// </summary>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return commandContext.Parameter is IDrive;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return commandContext.Parameter is IDrive;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            IDrive drive = commandContext.Parameter as IDrive;
            if (drive == null) { return; }

            // Only Bluetooth addresses are checked for pairing; every other address goes straight
            // to DoTransfer.
            if (drive.ConnectionSettings.Address.IsBluetoothAddress
                && !BluetoothLEUtilities.IsPaired(drive.ConnectionSettings.Address.PrimaryAddressAsLong)
                )
            {
                MessageDialog.Show(SR.DriveNotPairedMessage, SR.DriveNotPairedTitle, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                DoTransfer(drive);
            }
        }

        protected abstract void DoTransfer(IDrive drive);

        public override int SortIndex
        {
            get { return 100; }
        }

        /// <summary>
        /// The result is true only when product and family both equal those of the online device. A
        /// null online device gives false. drive is used without a null check, so callers must pass
        /// a non-null drive.
        /// </summary>
        protected bool BasicClassifierMatchCheck(IDevice onlineDevice, IDrive drive)
        {
            if (onlineDevice == null)
            {
                return false;
            }

            if (drive.Classifier.Product.Equals(onlineDevice.Classifier?.Product))
            {
                return drive.Classifier.Family.Equals(onlineDevice.Classifier?.Family);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Check the drive value provider to find the .ctdrive
        /// If the offline Comms value provider is used, then check the offline methods
        /// Otherwise throw an argument exception
        /// </summary>
        /// <param name="device">The project drive</param>
        /// <returns>The associated drive file</returns>
        protected IParameterFile GetProjectDriveParameterFile(IDevice device)
        {
            // Standard value providers
            if ((device.ValueProvider is IParameterFile))
            {
                // A null value provider matches neither type test and so reaches the
                // ArgumentException.
                return device.ValueProvider as IParameterFile;
            }
            else if ((device.ValueProvider is ICommsValueProvider))
            {
                // A comms-backed device that is not an IDrive falls through to the null return.
                var drive = device as IDrive;
                if (drive != null)
                {
                    return drive.OfflineDrive.ValueProvider as IParameterFile;
                }
            }
            else
                throw new ArgumentException("Unknown or null value provider");

            return null;
        }

        protected IDevice GetOnlineDevice(IDevice device)
        {
            Requires.NotNull(device, "device");

            // If it is an already online drive, then online device is that drive
            if (device.ValueProvider is ICommsValueProvider)
            {
                return device;
            }

            // If no finder was exported, an offline device cannot be matched, so the method
            // returns null.
            if (ConnectedDriveFinder != null)
            {
                return ConnectedDriveFinder.Value.FindConnectedDrive(device, true);
            }

            return null;
        }

        protected IDrive GetOfflineDrive(IDrive device)
        {
            Requires.NotNull(device, "device");

            // An online drive maps to its OfflineDrive; any other drive is returned unchanged.
            if (device.ValueProvider is ICommsValueProvider)
            {
                return device.OfflineDrive;
            }

            return device;
        }

        /// <summary>
        /// The alias names share values with the first three members, so for example MergeOk == Ok
        /// is true.
        /// </summary>
        protected enum CanMergeStatus
        {
            Ok,
            FailedDriveConfig,
            FailedOptionConfig,
            // Names the upload command (FenveZa.Virgo.Project.Drives) uses.
            MergeOk = Ok,
            ModeModelMismatch = FailedDriveConfig,
            OptionMismatch = FailedOptionConfig
        }

        /// <summary>
        /// Returns FailedDriveConfig when model or mode differ. Otherwise it checks option slots
        /// and returns the first failure it finds, or Ok.
        /// </summary>
        protected CanMergeStatus CanSilentMerge(IDevice onlineDevice, IDevice projectDevice)
        {
            Requires.NotNull(onlineDevice, "onlineDevice");
            Requires.NotNull(projectDevice, "projectDevice");

            if (projectDevice.Model.Equals(onlineDevice.Model) && projectDevice.Mode.Equals(onlineDevice.Mode))
            {
                // Only slots occupied on the online device are compared, each with the project
                // slot of the same number, and an empty or missing project slot is not a conflict.
                // Example: online slot 2 holds product P and project slot 2 holds product Q, so
                // the result is FailedOptionConfig.
                foreach(var onlineDeviceSlot in onlineDevice.Slots)
                {
                    if((onlineDeviceSlot != null) && (onlineDeviceSlot.Device != null))
                    {
                        var projectDeviceSlot = projectDevice.Slot(onlineDeviceSlot.Number);
                        if ((projectDeviceSlot != null) && (projectDeviceSlot.Device != null))
                        {
                            if (!projectDeviceSlot.Device.Classifier.Product.Equals(onlineDeviceSlot.Device.Classifier.Product) ||
                                 !projectDeviceSlot.Device.Classifier.Family.Equals(onlineDeviceSlot.Device.Classifier.Family))
                            {
                                return CanMergeStatus.FailedOptionConfig;
                            }
                        }
                    }
                }

                return CanMergeStatus.Ok;
            }
            else
            {
                return CanMergeStatus.FailedDriveConfig;
            }
        }
    }
}
