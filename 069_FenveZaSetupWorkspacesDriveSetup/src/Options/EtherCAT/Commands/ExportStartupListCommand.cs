/*
 * Provides a toolbar command that saves a device's EtherCAT startup list through the registered
 * startup list exporter. The save prompt starts in a StartupLists folder under the owning
 * workspace drive's data folder. IsAvailable offers the command only for devices containing
 * EtherCAT. OnExecute finds the workspace drive and the exporter through SystemInstances, then
 * runs the export inside a telemetry action.
 */
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.Setup.Commands;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Services.Devices.EtherCAT;
using FenveZa.Setup.Telemetry;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using NLog;
using System;
using System.IO;
using System.Windows.Input;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT.Commands
{
    internal class ExportStartupListCommand : IToolCommand
    {
        /// <summary>
        /// Subfolder name added to the drive's DeviceDataFolder to build the prompt's starting
        /// path.
        /// </summary>
        private const string StartupListFolder = "StartupLists";

        private static ILogger Logger => LogManager.GetCurrentClassLogger();

        private static string Operation => "device-ethercat-export-startuplist";

        public string InternalName => nameof(ExportStartupListCommand);

        public ICommand Command { get; }

        public Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/StartupList.png");

        public object Header => SR.ExportStartupListSection_Header;

        public int SortIndex => 200;

        public ExportStartupListCommand()
        {
            Command = new DelegateCommand<object>(OnExecute);
        }

        private void OnExecute(object parameter)
        {
            // Any parameter that is not a device is ignored, so the command does nothing without a
            // device.
            if (!(parameter is IDevice device))
            {
                return;
            }

            var driveDevice = SystemInstances.GetRequiredInstance<IWorkspaceDriveLocator>().GetWorkspaceDrive(device);
            if (driveDevice == null)
            {
                return;
            }

            // The exporter is looked up as optional; if none is registered, the command returns
            // without logging anything.
            var exporter = SystemInstances.GetInstance<IEtherCATStartupListExporter>();
            if (exporter == null)
            {
                return;
            }

            // The telemetry action is disposed when the block ends, so it covers the trace entry
            // and the whole save prompt.
            using (TelemetryProvider.StartChildAction("Exporting Startup List", Operation))
            {
                Logger.Trace("Executing ExportStartupListCommand");
                exporter.PromptSaveToEtherCatStartupList(device, GetInitialPath(driveDevice));
            }
        }

        private static string GetInitialPath(IWorkspaceDrive device)
        {
            return Path.Combine(device.DeviceDataFolder, StartupListFolder);
        }

        public bool IsAvailable(object parameter)
        {
            return parameter is IDevice device && DeviceHelper.ContainsEtherCAT(device);
        }
    }
}
