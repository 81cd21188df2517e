/*
 * Base for file command messages: the constructor demands a login-ID wrapper, CreateBytes returns
 * that wrapper's bytes as the whole payload, and a settable black-channel flag starts true.
 */
using FenveZa.Common.Utils.General;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.CommsCommandMessages;

namespace FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.FileCommandMessages
{
    internal abstract class FileCommandMessage : CommsCommandMessage
    {
        private readonly LidWrapper _lidWrapper;


        #region Protected

        protected FileCommandMessage(LidWrapper lidWrapper)
        {
            // Rejecting null here lets CreateBytes call ToBytes without a check.
            Requires.NotNull(lidWrapper, nameof(lidWrapper));

            _lidWrapper = lidWrapper;
            // Only a default; FileCommandRequest overwrites it with its own argument right after
            // this constructor runs.
            UseBlackChannel = true;
        }

        #endregion

        #region Public Properties

        public LidWrapper LidWrapper => _lidWrapper;
        public bool UseBlackChannel { get; set; }

        #endregion

        #region Internal Methods

        internal override byte[] CreateBytes()
        {
            return _lidWrapper.ToBytes();
        }

        #endregion
    }
}
