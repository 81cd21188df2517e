using System;

namespace FenveZa.Data
{
    /// <summary>Data held back by a view (or other object) until it is committed, e.g. to a drive.</summary>
    public interface ICommitData
    {
        /// <summary>Raised when CanCommitData, IsCommittingData or IsDataModified may have changed.</summary>
        event EventHandler CommitPropertiesChanged;

        /// <summary>Raised when a commit has finished, with its result.</summary>
        event EventHandler<CommittedDataEventArgs> DataCommitted;

        bool CanCommitData { get; }

        bool IsCommittingData { get; }

        bool IsDataModified { get; }

        CommitDataResult CommitData();
    }
}
