using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace FenveZa.ActivityShell.Commands
{
    /// <summary>
    /// A command manager provides a means for services to add and enumarate a list of commands that can be executed by the user, for example from context desetup
    /// </summary>
    /// <remarks>
    /// The implementation of this interface is effectively in two parts
    /// - we need to be able to add commands when the shell is created initially after all services are loaded and load commands into the shell, and when the shell
    /// is void( VisualStructures etc.) we need to force the addition and removal of commands contributed from a particular service contributing commands at the appropriate time
    /// </remarks>
    public interface ICommandManager
    {
        /// <summary>
        /// Raised when a key binding is added to or removed from Bindings, so hosts can keep input
        /// bindings in step.
        /// </summary>
        event EventHandler<BindingAddRemoveEventArgs> BindingAdded;
        event EventHandler<BindingAddRemoveEventArgs> BindingRemoved;

        /// <summary>
        /// Every command added with Add or AddRange, which the GetAvailableCommands overloads draw
        /// from.
        /// </summary>
        CommandCollection Commands { get; }

        /// <summary>
        /// Use this to update bindings of key input gestures to commands
        /// </summary>
        CommandBindingCollection Bindings { get; }
        /// <summary>
        /// AddRange and RemoveRange let a service contribute or withdraw its commands as a group
        /// when the shell changes.
        /// </summary>
        void AddRange(CommandCollection commands);
        void Add(Command command);
        void Remove(Command command);
        void RemoveRange(CommandCollection commands);
        IEnumerable<Command> GetAvailableCommands(Type commandType);
        /// <summary>
        /// Note the separator defaults: this overload leaves separators out, while the
        /// string-context overloads include them.
        /// </summary>
        IEnumerable<Command> GetAvailableCommands(CommandContext context, bool withSeparators = false);
        IEnumerable<Command> GetAvailableCommands(string context, object sender, object parameter, bool withSeparators = true);
        IEnumerable<Command> GetAvailableCommands(Type commandType, string context, object sender, object parameter, bool withSeparators = true);
        /// <summary>
        /// Looks up a single command by its name.
        /// </summary>
        Command GetCommandByName(string commandName);
        /// <summary>
        /// Picks the command to run by default for this context, sender and parameter.
        /// </summary>
        Command GetDefaultCommand(string context, object sender, object parameter);
        Command GetDefaultCommand(Type commandType,  string context, object sender, object parameter);
        Command GetDefaultCommand(CommandContext context);
    }
}
