/*
 * Exposes a tool command with sub-commands as a shell container command. Execution and enablement
 * go through the tool's own command using the converted context. The child list is rebuilt from
 * the tool's sub-commands on every availability check, and each child is wrapped as a
 * ToolCommandToConnectCommand.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Setup.Commands;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Commands
{
    /// <summary>
    /// A command that has sub commands
    /// </summary>
    internal class ToolContainerToConnectContainerCommand : ContainerCommand
    {
        public IToolCommandWithSubCommands CommandWithSubCommands { get; }
      
        /// <summary>
        /// Requires a non-null header, because the header's text becomes the container text.
        /// </summary>
        public ToolContainerToConnectContainerCommand(IToolCommandWithSubCommands commandWithSub) : base(commandWithSub.Header.ToString(), commandWithSub.InternalName, typeof(ToolCommandToConnectCommand))
        {
            CommandWithSubCommands = commandWithSub;
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // BuildChildList returns a count of zero or more, so its check always passes. The call
            // is kept for its side effect of refreshing Children before the tool's own
            // availability is checked.
            return BuildChildList(commandContext) > -1 && CommandWithSubCommands.IsAvailable(ToolCommandToConnectCommand.ConvertConnectContext(commandContext));
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return CommandWithSubCommands.Command.CanExecute(ToolCommandToConnectCommand.ConvertConnectContext(commandContext));
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            CommandWithSubCommands.Command.Execute(ToolCommandToConnectCommand.ConvertConnectContext(commandContext));
        }

        protected override int BuildChildList(CommandContext commandContext)
        {
            // Clearing first means children from an earlier context never remain.
            Children.Clear();

            // Only a send-to-file context produces children, and any other context leaves the list
            // empty with a count of 0.
            if (commandContext is SendToFileCommandContext sendToFileCommandContext)
            {
                foreach (var toolCommand in CommandWithSubCommands.GetCommands(new SendToCommandContext(sendToFileCommandContext)))
                {
                    Children.Add(new ToolCommandToConnectCommand(toolCommand));
                }
            }

            return Children.Count;
        }
    }
}
