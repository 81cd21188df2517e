/*
 * Provides a toolbar command, offered only for devices containing EtherCAT, that opens the
 * standard ESI files folder under the program's device data folder. The command parameter is
 * ignored when executing; only the availability check looks at it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Setup.Commands;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Telemetry;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using NLog;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT.Commands
{
    internal class OpenEsiFolderCommand : IToolCommand
    {
        private static ILogger Logger => LogManager.GetCurrentClassLogger();

        public string InternalName => nameof(OpenEsiFolderCommand);
        public ICommand Command { get; }
        public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/OpenFolder.png");
        public object Header => SR.OpenEsiFolderHeader;
        public int SortIndex => 100;

        public OpenEsiFolderCommand()
        {
            Command = new DelegateCommand<object>(OnExecute);
        }

        private void OnExecute(object obj)
        {
            // Builds ProgramFilesDeviceDataFolder\ESIFiles\Standard; if that folder does not
            // exist, nothing happens and nothing is logged.
            var esiFilesDirectory = Path.Combine(SystemInstances.ProgramFilesDeviceDataFolder, "ESIFiles", "Standard");

            if (Directory.Exists(esiFilesDirectory))
            {
                try
                {
                    // Passing a directory path makes the shell open the folder in a file browser
                    // window; any failure is logged and otherwise swallowed.
                    Process.Start(esiFilesDirectory);
                }
                catch (Exception ex)
                {
                    // ignore exceptions here. Worst case users are not able to
                    // open ESI file folder
                    Logger.Error(ex);
                }
            }
        }

        public bool IsAvailable(object parameter)
        {
            return parameter is IDevice device && DeviceHelper.ContainsEtherCAT(device);
        }
    }
}
