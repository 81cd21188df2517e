using System;
using System.Collections.Generic;
using System.Windows.Input;
using FenveZa.Parameters;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Commands
{
    /// <summary>
    /// Supplies the drive and parameter set that a send-to command acts on.
    /// </summary>
    public interface ISendToCommandContext
    {
        IWorkspaceDrive WorkspaceDrive { get; }
        IEnumerable<IParameter> Parameters { get; }
    }

    /// <summary>
    /// A basic implementation of a command that can be executed in MSP
    /// </summary>
    public interface IToolCommand
    {
        /// <summary>
        /// The internal name, must be unique per device type
        /// </summary>
        string InternalName { get; }

        /// <summary>
        /// The command.
        /// </summary>
        ICommand Command { get; }

        /// <summary>
        /// Image to be displayed with the command in the UI. Optional (may be null)
        /// </summary>
        Uri ImageUri { get; }

        /// <summary>
        /// Header to be used for the command in the UI
        /// </summary>
        object Header { get; }

        /// <summary>
        /// This is a numeric value on which to sort commands in the user interface;
        /// NOT to be used for Ids for linking commands
        /// </summary>
        int SortIndex { get; }

        /// <summary>
        /// Called with the same parameter the command would receive, to decide whether the command
        /// should be offered in the UI at all.
        /// </summary>
        bool IsAvailable(object parameter);
    }

    /// <summary>
    /// A factory for IToolCommand instances.
    /// </summary>
    public interface IToolCommandProvider
    {
        /// <summary>
        /// Gets the command for the specified command id
        /// </summary>
        IToolCommand GetCommand(string commandId);
    }

    /// <summary>
    /// Extends the basic tool command to include subcommands
    /// </summary>
    public interface IToolCommandWithSubCommands : IToolCommand
    {
        /// <summary>
        /// Provides a set of sub-commands that can be executed by this command.
        /// </summary>
        IEnumerable<IToolCommand> GetCommands(object parameter);
    }
}
