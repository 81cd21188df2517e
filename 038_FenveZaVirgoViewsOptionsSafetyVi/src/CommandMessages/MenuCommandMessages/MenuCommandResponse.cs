using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;

namespace FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.MenuCommandMessages
{
    /// <summary>
    /// The module's answer to a <see cref="MenuCommandRequest"/>: the command it completed and its result.
    /// </summary>
    internal class MenuCommandResponse
    {
        public MenuCommandResponse(MenuCommandCode commandCode, CommandMessageResult messageResult)
        {
            CommandCode = commandCode;
            MessageResult = messageResult;
        }

        public MenuCommandCode CommandCode { get; }

        public CommandMessageResult MessageResult { get; }
    }
}
