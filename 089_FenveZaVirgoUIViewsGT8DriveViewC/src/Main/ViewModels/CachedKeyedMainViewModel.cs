/*
 * Supports committing user changes for a keyed main view model. IsDataModified is true when any
 * ICachedToolParameter in ViewParameters has ModifiedByUser set. CommitData logs, then calls
 * Commit on each such parameter while IsCommittingData is true. Each change of that flag raises
 * CommitPropertiesChanged. After the loop the flag is cleared and DataCommitted is raised with the
 * combined result.
 */
using System;
using System.Linq;
using NLog;
using FenveZa.Data;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Main.ViewModels
{
    public abstract class CachedKeyedMainViewModel : KeyedMainViewModel, ICommitData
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
            // CommitPropertiesChanged is raised only when the value actually changes, so setting
            // the same value again notifies nobody.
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

            foreach (ICachedToolParameter toolParameter in ViewParameters.OfType<ICachedToolParameter>().Where(p => p.ModifiedByUser))
            {
                // A failure does not stop the loop, so every remaining modified parameter is still
                // committed. A single negative return is enough to report Exception.
                if (toolParameter.Commit() < 0)
                {
                    result = CommitDataResult.Exception;
                }
            }

            IsCommittingData = false;

            var handler = DataCommitted;
            handler?.Invoke(this, new CommittedDataEventArgs(result));

            return result;
        }
        #endregion
    }
}
