/*
 * Prepares the drive setup layer when the application starts. It initialises the setup core with
 * the application name, paths and version, then registers the services the setup code looks up
 * through SystemInstances, among them ConnectComm as IAppCommsOperations and
 * ConnectWorkspaceDriveLocator. It then merges the resource dictionaries, installs a help handler
 * and registers context-help files. Next it wraps each tool factory's commands as Connect
 * commands, and it calls SetupCore.Start only after all of this is in place.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;

using FenveZa.ActivityShell.Application;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.ActivityShell.Commands;
using FenveZa.Core.OEM;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Commands;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Settings;
using SetupCore = FenveZa.Setup.Core;
using FenveZa.Setup.Commands;
using FenveZa.Connection;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Tools;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Views;
using FenveZa.Setup.Resources.Common;
using FenveZa.Setup.Services.Communications;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Services.Devices.EtherCAT;
using FenveZa.Setup.Services.Help;
using FenveZa.Setup.Services.Instances;
using FenveZa.Setup.Services.Notifications;
using FenveZa.Setup.Settings;
using FenveZa.Setup.Views;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using IoC = FenveZa.Core.IoC;


namespace FenveZa.Connect.Views.Drive.General.DriveSetup
{
    /// <summary>
    /// The class is exported through MEF, so the [Import] fields below are filled in by composition
    /// before the startup task runs.
    /// </summary>
    [Export(typeof(IApplicationStartupTask))]
    internal class ConnectStartupHandler : IApplicationStartupTask
    {
        #region Imports

        [Import] IConnectionManager _connectionManager;
        [Import] FenveZa.Services.Help.IHelpService _help;
        [Import] ISelectionManager _selectionManager;
        [Import] ICommandManager _commandManager;

        #endregion

        #region IApplicationStartupTask

        public void ExecuteApplicationStartupTask()
        {
            // Every SystemInstances registration below comes after this call.
            SetupCore.Initialise(new InstanceManager(), OEMInfo.ApplicationName, SystemInfo.InstallationPath, SystemInfo.DataFilesPath, SystemInfo.DeviceDataFilesPath, SystemInfo.GlobalAppDataFilesPath, SystemInfo.UserAppDataFilesPath, SystemInfo.ApplicationVersion);

            SetupCore.SystemInstances.RegisterInstance<IDeviceServices>(new DeviceServices());
            SetupCore.SystemInstances.RegisterInstance<INotificationManager>(new NotificationManager());
            SetupCore.SystemInstances.RegisterInstance<IAppCommsOperations>(new ConnectComm());
            // The generic type is inferred from the field, so the imported manager is registered
            // as IConnectionManager.
            SetupCore.SystemInstances.RegisterInstance(_connectionManager);
            SetupCore.SystemInstances.RegisterInstance<IToolCommandProvider>(new ToolCommandProvider());
            SetupCore.SystemInstances.RegisterInstance<IToolContentProvider>(new ToolContentProvider());
            SetupCore.SystemInstances.RegisterInstance<ISettingsManager>(new SettingsManager());
            SetupCore.SystemInstances.RegisterInstance<IEtherCATStartupListExporter>(new EtherCatStartupListExport());
            SetupCore.SystemInstances.RegisterInstance<IWorkspaceDriveLocator>(new ConnectWorkspaceDriveLocator());

           // The dictionaries are merged into the application resources so that setup views can
           // find their templates and styles by key anywhere in the app.
           Application.Current.Resources.MergedDictionaries.Add(new DefaultToolResources());
           Application.Current.Resources.MergedDictionaries.Add(new DataTemplates());
           Application.Current.Resources.MergedDictionaries.Add(new DefaultDriveSetupResources());

            var helpService = new HelpService();
            // For a device, the handler opens the diagnostics tool of the device's workspace drive
            // instead of a help page. For any other object, it calls the imported help service and
            // also makes that object the current selection. A device with no workspace drive
            // leaves Handled false.
            helpService.HelpRequested += (sender, args) =>
            {
                bool handled = false;
                if (args.HelpObject is IDevice device)
                {
                    var drive = device.GetWorkspaceDrive();

                    if (drive != null)
                    {
                        handled = drive.OpenTool(drive.Tools.FindTool(Setup.Workspaces.DriveSetup.Tools.Diagnostics.DriveDiagnostics.DriveDiagnosticsToolFactory.DriveDiagnosticsToolGuid));
                    }
                }
                else
                {
                    handled = _help.ShowHelp(args.HelpObject);
                    _selectionManager.CurrentSelection = args.HelpObject;
                }

                args.Handled = handled;
            };
            SetupCore.SystemInstances.RegisterInstance<IHelpService>(helpService);

            // Each subfolder registers at most one file, the first .yml that enumeration returns,
            // keyed by the lower-cased folder name. For example, folder "Motor" holding "a.yml"
            // and "b.yml" registers a single file under "motor". Lower-casing the extension lets
            // ".YML" match too.
            var helpResourceInfo = new DirectoryInfo(Path.Combine(SetupCore.ProgramFilesDataFolder, "ContextHelp"));
            if (helpResourceInfo.Exists)
            {
                foreach (var d in helpResourceInfo.EnumerateDirectories())
                {
                    foreach (var f in d.EnumerateFiles())
                    {
                        if(f.Extension.ToLower() == ".yml")
                        {
                            var id = d.Name.ToLower();
                            _help.RegisterContextHelpSource(id, f.FullName);
                            break;
                        }
                    }
                }
            }

            // Items that have sub-commands get a container wrapper so their children stay grouped;
            // all other items get a plain command wrapper.
            foreach (var toolFactory in Setup.Workspaces.DriveSetup.Tools.ToolManager.Instance.ToolFactories)
            {
                var items = toolFactory.GetToolCommands();

                foreach (var item in items)
                {
                    if (item is IToolCommandWithSubCommands container)
                    {
                        _commandManager.Add(new ToolContainerToConnectContainerCommand(container));
                    }
                    else
                    {
                        _commandManager.Add(new ToolCommandToConnectCommand(item));
                    }
                }
            }

            // This registration is the last one before SetupCore.Start.
            SetupCore.SystemInstances.RegisterInstance<IActiveToolInfoProvider>(new ActiveToolProvider());

            SetupCore.Start();
        }

        /// <summary>
        /// Nothing happens at the ready stage; all work is done in ExecuteApplicationStartupTask.
        /// </summary>
        public void ExecuteApplicationReadyTask()
        {
        }

        #endregion
    }
}
