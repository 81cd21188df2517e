/*
 * Supports committing user changes for a main view model. The commit logic matches the keyed
 * variant. IsDataModified checks ModifiedByUser on the ICachedToolParameter items in
 * ViewParameters. CommitData sends each modified one through Commit while IsCommittingData is
 * true, then raises DataCommitted with DataSent or Exception. Derived classes also get two
 * helpers. One reloads the cached value of every cached parameter. The other asks every
 * IToolParameter to recheck its state against this view model.
 */
using System.Linq;
using NLog;
using System;
using FenveZa.Data;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.ViewModels;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels
{
    public abstract class CachedMainViewModel : MainViewModel, ICommitData
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public event EventHandler CommitPropertiesChanged;
        public event EventHandler<CommittedDataEventArgs> DataCommitted;

        #region ICommit Members
        public virtual bool CanCommitData
        {
            get { return true; }
        }

        private bool _isCommittingData;
        public bool IsCommittingData
        {
            get { return _isCommittingData; }
            private set
            {
                if (value != _isCommittingData)
                {
                    _isCommittingData = value;
                    RaiseEvent(CommitPropertiesChanged);
                }
            }
        }

        public virtual bool IsDataModified
        {
            get
            {
                // Is any view parameter modified?
                return ViewParameters.OfType<ICachedToolParameter>().Any(viewParameter => viewParameter.ModifiedByUser);
            }
        }

        public virtual CommitDataResult CommitData()
        {
            Logger.Debug("Sending data to drive");
            return SendDataToDrive();
        }

        private CommitDataResult SendDataToDrive()
        {
            CommitDataResult result = CommitDataResult.DataSent;

            IsCommittingData = true;

            // Only parameters the user modified are committed. Any negative Commit return turns
            // the result into Exception, but the loop carries on with the rest.
            foreach (ICachedToolParameter toolParameter in ViewParameters.OfType<ICachedToolParameter>().Where(p => p.ModifiedByUser))
            {
                if (toolParameter.Commit() < 0)
                {
                    result = CommitDataResult.Exception;
                }
            }

            IsCommittingData = false;

            var handler = DataCommitted;
            // The delegate is copied first, so the null check and the call use the same instance
            // even if a subscriber detaches in between.
            if (handler != null)
            {
                handler(this, new CommittedDataEventArgs(result));
            }

            return result;
        }

        /// <summary>
        /// Every cached parameter is refreshed, modified or not. The commit loop, by contrast,
        /// touches only those with ModifiedByUser.
        /// </summary>
        protected void RefreshCachedParameterValues()
        {
            foreach (ICachedToolParameter toolParameter in ViewParameters.OfType<ICachedToolParameter>())
            {
                toolParameter.RefreshCachedValue();
            }
        }
        #endregion

        protected void RefreshParameterValidity()
        {
            Logger.Debug("Refreshing validity of view parameters");
            // This covers all IToolParameter items, not just cached ones. Each is passed this view
            // model so it can check its state against it.
            foreach (IToolParameter toolParameter in ViewParameters.OfType<IToolParameter>())
            {
                toolParameter.CheckParameterState(this);
            }

            Logger.Debug("Refreshed validity of view parameters");
        }
    }
}
