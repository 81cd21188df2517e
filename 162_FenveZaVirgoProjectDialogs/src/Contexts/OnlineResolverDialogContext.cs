/*
 * Dialog context for choosing how a drive whose online state differs from its offline copy is
 * resolved, exported as a new instance per import. The constructor starts from keeping the offline
 * mode and not updating the version, and marks the dialog valid from the start, as nothing else
 * here changes IsValid. Initialise then adjusts those choices from the validator's findings.
 */
using System.ComponentModel.Composition;
using FenveZa.Virgo.Project.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Drives.Online;

namespace FenveZa.Virgo.Project.Dialogs.Contexts
{
    [Export(typeof(IOnlineResolverDialogContext))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OnlineResolverDialogContext : DialogContext, IOnlineResolverDialogContext
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private OnlineResolutionForMode _onlineResolutionForMode;
        private bool _willUpdateOfflineVersion;


        public OnlineResolverDialogContext()
        {
            OnlineResolutionForMode = OnlineResolutionForMode.KeepOffline;
            WillUpdateOfflineVersion = false;
            IsValid = true;
        }



        public OnlineResolutionForMode OnlineResolutionForMode
        {
            get { return _onlineResolutionForMode; }
            set
            {
                if (_onlineResolutionForMode != value)
                {
	                _onlineResolutionForMode = value;
					Logger.Debug("Setting OnlineResolutionForMode to {0}",value);
	                RaisePropertyChanged(() => OnlineResolutionForMode);
                }
            }
        }

        public bool WillUpdateOfflineVersion
        {
            get { return _willUpdateOfflineVersion; }
            set
            {
                if (_willUpdateOfflineVersion != value)
                {
                    _willUpdateOfflineVersion = value;
                    RaisePropertyChanged(() => WillUpdateOfflineVersion);
                }
            }
        }

        /// <summary>
        /// A different mode switches the choice to updating the offline copy, but a matching mode
        /// leaves the current choice untouched rather than resetting it; the version flag, by
        /// contrast, is overwritten with the validator's result on every call.
        /// </summary>
        public void Initialise(IOnlineValidator onlineValidator)
        {
            //Do these in order of priority, mode comes before version....
            if (onlineValidator.HasDifferentMode)
            {
                OnlineResolutionForMode = OnlineResolutionForMode.UpdateOffline;
            }
            WillUpdateOfflineVersion = onlineValidator.HasDifferentVersion;
        }
    }
}
