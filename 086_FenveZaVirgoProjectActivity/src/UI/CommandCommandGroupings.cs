using System.Collections.Generic;
using System.Windows.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Core;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// Defines various common groupings of commands.
    /// </summary>
    public class CommandCommandGroupings
    {
        /// <summary>
        /// Gets a list of command names to be added to the drives ribbon in a project
        /// </summary>
        public static IEnumerable<string> RibbonDriveCommandNames
        {
            get
            {
                // Order matters: commands are resolved in this sequence, and unknown names are
                // silently dropped by GetCommands.
                return new[]
                {
                    "Project.ToggleOnlineDriveCommand",
                    "UploadValuesToProjectDriveCommand",
                    "DownloadProjectValuesToDriveCommand",
                    "ChangeDriveConnectionSettingsCommand",
                    "ChangeDeviceModeCommand",
                    "DefaultDriveCommand",
                    "ChangeDriveModelCommand",
                    "RenameDriveCommand",
                    "ResetDeviceCommand",
                    "NVRamSaveCommand",
                                                                                        };
            }
        }

        /// <summary>
        /// Gets a list of command names to be added to the drive practices view in a project.
        /// </summary>
        public static IEnumerable<string> HomepageDriveCommandNames
        {
            get
            {
                // This is the ribbon list plus extra drive tools; the two lists are kept
                // separately, so shared entries must be edited in both.
                return new[]
                {
                    "Project.ToggleOnlineDriveCommand",
                    "UploadValuesToProjectDriveCommand",
                    "DownloadProjectValuesToDriveCommand",
                    "ChangeDriveConnectionSettingsCommand",
                    "ChangeDeviceModeCommand",
                    "DefaultDriveCommand",
                    "ChangeDriveModelCommand",
                    "RenameDriveCommand",
                    "ResetDeviceCommand",
                    "NVRamSaveCommand",
                    "FirmwareTransferCommand",
                    "KeypadLanguageProgrammerCommand",
                    "SPSmartCardMigrationCommand",
                    "MediaManagerCommand",
                    "SetClockCommand",
                };
            }
        }

        /// <summary>
        /// Commands for deploying, uploading and deleting a drive's user program on the homepage.
        /// </summary>
        public static IEnumerable<string> HomepageDriveUserProgCmdNames
        {
            get
            {
                return new[]
                {
                    "DeployUserProgramCommand",
                    "UploadUserProgramCommand",
                    "DeleteUserProgramCommand"
                };
            }
        }

        /// <summary>
        /// Gets a list of commands to be added to the Parameters group under Drives in a project.
        /// </summary>
        /// <value>
        /// A list of command names.
        /// </value>
        public static IEnumerable<string> ParameterGroupCommandNames
        {
            get
            {
                return new[]
                {
                    "Views.Compare.CompareDriveWithDefaults",
                    "Views.Compare.CompareDriveWithFile",
                    "Features.Filestore.NewParameterFile",
                    "Project.Drives.LoadFileValuesIntoProjectDrive",
                };
            }
        }

        /// <summary>
        /// Gets a list of commands to be added to the Parameters group under Drives in a project practices mode.
        /// </summary>
        /// <value>
        /// A list of command names.
        /// </value>
        public static IEnumerable<string> ParameterGroupCommandNamesHomepage
        {
            get
            {
                // Builds a new list on each get, so callers can modify the result without
                // affecting the base list.
                List<string> parameterGroupCommandNamesHomepage = new List<string>(ParameterGroupCommandNames);
                parameterGroupCommandNamesHomepage.AddRange(new List<string>()
                {
                    "TransferPhysicalDriveToFileCommand",
                    "TransferFileToPhysicalDriveCommand",
                    "TransferDriveParametersToMediaCardFileCommand",
                    "TransferMediaCardFileToDriveParametersCommand",
                });
                return parameterGroupCommandNamesHomepage;
            }
        }

        /// <summary>
        /// Converts the list of command names into a list of ICommand objects (that exist in the command manager registry).
        /// </summary>
        /// <param name="commandNames">The command names.</param>
        /// <returns></returns>
        public static IEnumerable<ICommand> GetCommands(IEnumerable<string> commandNames)
        {
            // Names that the command manager does not know are skipped rather than reported, so a
            // mistyped name just disappears from the UI.
            var commandManager = IoC.GetInstance<ICommandManager>();

            var commands = new List<ICommand>();
            foreach (var commandName in commandNames)
            {
                var command = commandManager.GetCommandByName(commandName);
                if (command != null)
                {
                    commands.Add(command);
                }
            }
            return commands;
        }

        /// <summary>
        /// Converts the list of command names into a list of ICommand objects. Only commands whose <see cref="Command.IsAvailable"/>
        /// returns true are included for the commandContext that has been passed in. Finally, commands that exist in the command 
        /// manager registry are checked and available ones are added only once.
        /// </summary>
        /// <param name="commandNames">list of command names to check/add to list for commandContext</param>
        /// <param name="commandContext">command context to check</param>
        /// <returns>list of ICommand objects available for the commandContext specified</returns>
        public static IEnumerable<ICommand> GetCommands(IEnumerable<string> commandNames, CommandContext commandContext)
        {
            // A null context falls back to the unfiltered overload, so availability is not checked
            // at all in that case.
            if (commandContext == null)
            {
                return GetCommands(commandNames);
            }

            var commandManager = IoC.GetInstance<ICommandManager>();

            var commands = new List<ICommand>();
            foreach (var commandName in commandNames)
            {
                var command = commandManager.GetCommandByName(commandName);
                // Duplicate names produce duplicate entries; nothing here removes repeats.
                if (command != null && command.IsAvailable(commandContext))
                {
                    commands.Add(command);
                }
            }
            return commands;
        }
    }
}
