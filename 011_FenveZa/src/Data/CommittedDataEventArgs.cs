using System;

namespace FenveZa.Data
{
    /// <summary>Contains the event data for the OnCommittedData event.</summary>
    public class CommittedDataEventArgs : EventArgs
    {
        /// <summary>Gets or sets the type of committed data.</summary>
        public CommitDataResult Result { get; private set; }

        /// <summary>Initialises a new instance of the CommittedDataEventArgs class.</summary>
        public CommittedDataEventArgs(CommitDataResult result)
        {
            // Result can only be set here, so it stays fixed for the life of the event.
            Result = result;
        }
    }
}
