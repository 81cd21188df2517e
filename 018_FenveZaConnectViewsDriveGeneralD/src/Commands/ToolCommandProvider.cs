/*
 * Turns a command id into a tool command by asking the shell command manager first and the view
 * manager second. A name known to the command manager always wins over a view with the same id.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;
using FenveZa.Setup.Commands;
using static FenveZa.Setup.Core;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Commands
{
    /// <summary>
    /// A provider of commands that can be used for tools.
    /// </summary>
    public class ToolCommandProvider : IToolCommandProvider
    {
        /// <summary>
        /// The command manager.
        /// </summary>
        private static ICommandManager CommandManager { get; } = IoC.GetInstance<ICommandManager>();

        /// <inheritdoc/>
        public IToolCommand GetCommand(string commandId)
        {
            // A match is wrapped so that the shell command can run as a tool.
            var connectCommand = CommandManager.GetCommandByName(commandId);
            if (connectCommand != null)
            {
                return new ConnectCommandToToolCommand(connectCommand);
            }
            else
            {
                // This is reached only when no shell command has that name, and it turns a view id
                // into a tool that opens the view.
                var viewInfo = ViewReplacementFactory.ViewManager.GetViewInfo(commandId);
                if (viewInfo != null)
                {
                    return new OpenViewCommand(viewInfo);
                }
            }

            // Null means neither source recognised the id.
            return null;
        }

    }
}
