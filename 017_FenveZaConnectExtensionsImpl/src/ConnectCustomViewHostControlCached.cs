using FenveZa.Common.Utils;
using FenveZa.Data;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;

namespace FenveZa.Connect.Extensions.Impl
{
    internal class ConnectCustomViewHostControlCached : ConnectCustomViewHostControl, ICommitData2
    {
        private readonly IConnectViewHost2 _vh2;

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public ConnectCustomViewHostControlCached(object child, IViewInfo info) : base(child, info)
        {
            if (child is ConnectViewUserControlBase vuc)
            {
                // Fixed at construction; only caching user controls can commit, and any other
                // child leaves it false.
                CanCommitData = vuc.IsCachingView;
            }

            _vh2 = child as IConnectViewHost2;
        }

        private ParameterList ParameterList => ViewParameters as ParameterList;

        public CommitDataResult CommitData()
        {
            // Set before OnDataCommitting so the view can see a commit is in progress.
            IsCommittingData = true;

            CommitDataResult result = CommitDataResult.Unknown;

            try
            {
                var commit = _vh2?.OnDataCommitting();

                // A null result, from no IConnectViewHost2, counts as consent; only an explicit
                // false stops the commit.
                if (commit != false)
                {
                    // If cached data is stored in parameters for another view, we will need to save it in 
                    // that scenario somehow. The device parameters are passed into the caching view.
                    // If we ask all the device parameters if they have modifications, then any selected parameters will be committed. No good if we need to share them between different views.
                    // Assume the view has stored all parameter updates in their overall parameter cache.

                    var pl = ParameterList;

                    if (pl != null)
                    {
                        var res = pl.CommitOnlyModified();
                        // If any parameter fails, or there is no ParameterList, the result stays
                        // Unknown.
                        if (res.AllOk) result = CommitDataResult.Ok;
                    }
                }

                // Cleared before OnDataCommitted so the view sees the commit as finished.
                IsCommittingData = false;

                if (commit != false) _vh2?.OnDataCommitted(result);
            }
            catch (System.Exception ex)
            {
                // Exceptions from the view or the commit are logged and returned as Unknown rather
                // than raised.
                Logger.Warn("Exception committing cached data from SDK view (" + ex.Source + "): " + ex.Message);
                result = CommitDataResult.Unknown;
                IsCommittingData = false;
            }
            return result;
        }

        public bool CanCommitData { get; }

        public void UndoDataChanges()
        {
            ParameterList?.UndoCachedParameters();
        }

        public bool IsDataModified
        {
            get
            {
                // User edits in the list take priority; otherwise the view's own Modified flag
                // decides.
                if (ParameterList is not null && ParameterList.ModifiedByUser) return true;

                return _vh2?.Modified == true;
            }
        }

        public bool IsCommittingData { get; private set; }

        public event System.EventHandler CommitPropertiesChanged;
        public event System.EventHandler<CommittedDataEventArgs> DataCommitted;
    }
}
