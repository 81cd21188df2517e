/*
 * Builds the maintenance tool's three command groups from fixed lists of command names before the
 * XAML is loaded. Each list goes through GetCommands, which resolves the names through the shared
 * command provider, wraps them for the workspace's drive and keeps only the available ones. A
 * group with no available command is left null rather than empty.
 */
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Utilities;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Maintenance
{
    /// <summary>
    /// Interaction logic for MaintenanceTool.xaml
    /// </summary>
    public partial class MaintenanceTool : ToolUserControl
    {
        /// <summary>
        /// Each getter returns a new array, so no caller can change the names another instance
        /// sees.
        /// </summary>
        static string[] MaintenanceToolsCommandNames
        {
            get =>
                new string[]
                {
                    "FirmwareTransferCommand",
                    "KeypadLanguageProgrammerCommand",
                    "SPSmartCardMigrationCommand",
                    "MediaManagerCommand",
                };
        }

        static string[] CommandNames
        {
            get =>
                new string[]
                {
                    "SetClockCommand",
                };
        }

        static string[] UserProgramCommandNames
        {
            get =>
                new string[]
                {
                    "DeployUserProgramCommand",
                    "UploadUserProgramCommand",
                    "DeleteUserProgramCommand",
                };
        }

        /// <summary>
        /// These get-only properties have no change notification. They are assigned once in the
        /// constructor, before InitializeComponent, so bindings created while the XAML loads see
        /// their final value, which may be null.
        /// </summary>
        public ObservableCollection<ToolCommandWrapper> MaintenanceCommands { get; }
        public ObservableCollection<ToolCommandWrapper> UserProgramCommands { get; }

        public ObservableCollection<ToolCommandWrapper> Commands { get; }


        public MaintenanceTool(IToolInfo info) : base(info, null)
        {
            IEnumerable<ToolCommandWrapper> maintenanceToolCommandsWrappers = GetCommands(MaintenanceToolsCommandNames);

            if (maintenanceToolCommandsWrappers != null)
                MaintenanceCommands = new ObservableCollection<ToolCommandWrapper>(maintenanceToolCommandsWrappers);

            IEnumerable<ToolCommandWrapper> userProgramCommandsWrappers = GetCommands(UserProgramCommandNames);

            if (userProgramCommandsWrappers != null)
                UserProgramCommands = new ObservableCollection<ToolCommandWrapper>(userProgramCommandsWrappers);

            IEnumerable<ToolCommandWrapper> commandsWrappers = GetCommands(CommandNames);

            if (commandsWrappers != null)
                Commands = new ObservableCollection<ToolCommandWrapper>(commandsWrappers);

            InitializeComponent();
        }


        /// <summary>
        /// Names the provider returns null for, and commands whose wrapper reports IsAvailable
        /// false, are dropped without notice, and the input order is kept. Example: if
        /// SetClockCommand is unknown, the one-name list yields null.
        /// </summary>
        private IEnumerable<ToolCommandWrapper> GetCommands(string[] commands)
        {
            var wrappedCommands = new List<ToolCommandWrapper>();

            foreach (string commandName in commands)
            {
                FenveZa.Setup.Commands.IToolCommand tc = Core.CommandProvider.GetCommand(commandName);

                if (tc != null)
                {
                    var tcw = new ToolCommandWrapper(ToolInfo.WorkspaceDrive, tc);

                    //only load available commands
                    if (tcw.IsAvailable())
                    {
                        wrappedCommands.Add(tcw);
                    }
                }
            }
            
            // Returns null instead of an empty list so the caller leaves the matching collection
            // unassigned.
            if (!wrappedCommands.Any())
                return null;

            return wrappedCommands;
        }
    }
}
