/*
 * Dialog context holding the chosen mode resolution and whether the offline version will be
 * updated; Initialise hands it an IOnlineValidator.
 */
using System.ComponentModel;
using FenveZa.Virgo.ProjectActivity.Drives.Online;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Contexts
{
    public interface IOnlineResolverDialogContext : IDialogContext, INotifyPropertyChanged
    {
        #region Properties

        OnlineResolutionForMode OnlineResolutionForMode { get; set; }

        bool WillUpdateOfflineVersion { get; set; }

        #endregion

        #region Methods

        void Initialise(IOnlineValidator onlineValidator);

        #endregion
    }
}
