using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;

namespace FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.FileCommandMessages
{
    /// <summary>
    /// Represents a server-to-client comms file command response.
    /// </summary>
    internal class FileCommandResponse : FileCommandMessage
    {
        private readonly CommandMessageResult _messageResult;

        #region Constructors

        /// <summary>
        /// Pairs the identity that was sent with the outcome of sending it.
        /// </summary>
        public FileCommandResponse(LidWrapper lidWrapper, CommandMessageResult messageResult) : base(lidWrapper)
        {
            _messageResult = messageResult;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The result of trying to send the command over comms.
        /// </summary>
        public CommandMessageResult MessageResult => _messageResult;

        #endregion
    }
}
