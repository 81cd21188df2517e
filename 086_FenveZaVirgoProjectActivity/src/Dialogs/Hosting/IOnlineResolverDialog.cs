/*
 * A dialog for resolving online differences; Initialise takes an IOnlineValidator, which the
 * dialog then exposes next to its resolver context.
 */
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Drives.Online;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Hosting
{
    public interface IOnlineResolverDialog : IDialog
    {
        #region Properties

        IOnlineResolverDialogContext DialogContext { get; }

        IOnlineValidator OnlineValidator { get; }

        #endregion

        #region Methods

        void Initialise(IOnlineValidator onlineValidator);

        #endregion
    }
}
