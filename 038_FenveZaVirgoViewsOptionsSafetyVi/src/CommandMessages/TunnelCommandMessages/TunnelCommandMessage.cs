/*
 * Abstract base for tunnel messages: it holds a command-ID and a login-ID wrapper, CreateBytes
 * serialises only the command-ID wrapper, and each subclass supplies its own result bytes.
 */
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.CommsCommandMessages;

namespace FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.TunnelCommandMessages
{
    /// <summary>
    /// Represents comms tunnel command message.
    /// </summary>
    internal abstract class TunnelCommandMessage : CommsCommandMessage
    {
        #region Private Fields

        private readonly LidWrapper _lidWrapper;
        private readonly CidWrapper _cidWrapper;

        #endregion

        #region Protected

        /// <summary>
        /// Used by responses, which are built from parsed fields, so both wrappers stay null and
        /// CidWrapper reads null for them.
        /// </summary>
        protected TunnelCommandMessage()
        {
        }

        protected TunnelCommandMessage(CidWrapper cidWrapper, LidWrapper lidWrapper)
        {
            _cidWrapper = cidWrapper;
            _lidWrapper = lidWrapper;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The command ID wrapper for the tunnel command.
        /// </summary>
        public CidWrapper CidWrapper => _cidWrapper;
        
        #endregion

        #region Internal Methods

        internal abstract byte[] GetResultBytes();

        /// <summary>
        /// The login-ID wrapper plays no part in these bytes.
        /// </summary>
        internal override byte[] CreateBytes()
        {
            return _cidWrapper.ToBytes();
        }

        #endregion
    }
}
