using FenveZa.CommsServer;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;

namespace FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.FileCommandMessages
{
    /// <summary>
    /// Represents a client-to-server comms file command request.
    /// </summary>
    internal class FileCommandRequest : FileCommandMessage
    {
        #region Constructors

        /// <summary>
        /// Passing useBlackChannel overrides the base default of true.
        /// </summary>
        public FileCommandRequest(LidWrapper lidWrapper, string destinationFilePath, bool useBlackChannel) : base(lidWrapper)
        {
            DestinationFilePath = destinationFilePath;
            UseBlackChannel = useBlackChannel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The path on the target device to write the bytes to.
        /// </summary>
        public string DestinationFilePath { get; private set; }

        /// <summary>
        /// Only the identity bytes are passed. DestinationFilePath is not used here, so the caller
        /// has to route the write to that path.
        /// </summary>
        public FileWriteBytesMessageRequest CreateFileWriteRequest()
        {
            return new FileWriteBytesMessageRequest(CreateBytes(), string.Empty, 0);
        }

        #endregion

        #region Public Constants

        /// <summary>
        /// The path on the target device of the safety login identity file.
        /// </summary>
        public const string IdentityDestinationFilePath = "/safety/lid";

        #endregion
    }
}
