/*
 * Exported device feature that gives each device item two children, a drive setup settings
 * provider and a workspace drive provider. Loading a device follows the same path as creating one,
 * so both routes produce the same children. Initialise and the command collection contribute
 * nothing.
 */
using System;
using FenveZa.ActivityShell.Commands;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Drives;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Settings;
using FenveZa.Core.Data;
using FenveZa.Services.Devices;
using FenveZa.Virgo.ProjectActivity;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Features
{
    [ExportDeviceFeature]
    class DriveSetupFeature : IDeviceFeature
    {
        /// <inheritdoc/>
        public CommandCollection FeatureCommands => new CommandCollection();

        /// <inheritdoc/>
        public Guid Guid { get; } = Guid.NewGuid();
                
        /// <inheritdoc/>
        public string Name => typeof(DriveSetupFeature).FullName;

        /// <inheritdoc/>
        public void Initialise()
        {
        }

        public void OnDeviceCreation(Devices.IDevice device)
        {
            // A device that is not a CTItem gets no children.
            CTItem deviceItem = device as CTItem;          
            // The settings provider gets the item's parent as the project, which is null when that
            // parent is not an IProject, and uses "DriveSetup" as its key.
            deviceItem?.AddChild(new SettingsProvider(deviceItem?.Parent as IProject, device, "DriveSetup"));
            deviceItem?.AddChild(new ConnectWorkspaceDriveProvider(device));         
        }

        public void OnDeviceLoading(Devices.IDevice device)
        {            
            // Loaded devices receive the same two children as newly created ones.
            OnDeviceCreation(device);            
        }
    }
}
