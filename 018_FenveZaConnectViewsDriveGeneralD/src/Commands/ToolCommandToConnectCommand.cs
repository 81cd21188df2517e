/*
 * Wraps an IToolCommand as a shell Command, the reverse of ConnectCommandToToolCommand.
 * Availability, enablement and execution all pass through ConvertConnectContext, which turns the
 * shell's CommandContext into the parameter the tool expects.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Setup.Commands;

using FenveZa.Services.UI.Views;


namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Commands
{
    internal sealed class ToolCommandToConnectCommand : Command
    {
        private readonly IToolCommand _toolCommand;

        public override int SortIndex => _toolCommand?.SortIndex ?? 0;

        /// <summary>
        /// A null header gives null text, and the command's name is the tool's internal name.
        /// </summary>
        public ToolCommandToConnectCommand(IToolCommand command)
            : base(command.Header?.ToString(), command.InternalName, typeof(IToolCommand))
        {
            ImageUri = command.ImageUri;
            _toolCommand = command;
        }
       

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return _toolCommand.Command.CanExecute(ConvertConnectContext(commandContext));
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            _toolCommand.Command.Execute(ConvertConnectContext(commandContext));
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return _toolCommand.IsAvailable(ConvertConnectContext(commandContext));
        }

        /// <summary>
        /// Checks run in this order. First, a ViewInfoContext parameter yields the tool info of a
        /// drive setup view. Any other ViewInfoContext skips the send-to checks and is returned
        /// unchanged. Next, a context that is itself a send-to-file context is wrapped. Last, a
        /// send-to-file context carried as the parameter is wrapped the same way.
        /// </summary>
        internal static object ConvertConnectContext(CommandContext context)
        {
            if (context.Parameter is ViewInfoContext viewInfoContext)
            {
                if (viewInfoContext.ViewInfo is DriveSetupViewInfo driveSetupViewInfo)
                {
                    return driveSetupViewInfo.ToolInfo;
                }
            }
            else if (context is SendToFileCommandContext sendToFileCommandContext)
            {
                return new SendToCommandContext(sendToFileCommandContext);
            }
            else if (context.Parameter is SendToFileCommandContext parameterSendToFileContext)
            {
                return new SendToCommandContext(parameterSendToFileContext);
            }

            // Otherwise the raw parameter passes through, so for example a device parameter
            // reaches the tool unchanged.
            return context.Parameter;
        }
    }
}
