using System;
using System.Collections.Generic;

namespace FenveZa.Transfers
{
    /// <summary>
    /// Represents a transfer job with child jobs that can run independently
    /// </summary>
    public interface ICompoundTransferJob : ITransferJob
    {
        /// <summary>
        /// ActiveJobChanged is raised when ActiveJob moves to another child.
        /// </summary>
        IEnumerable<ITransferJob> Jobs { get; }
        ITransferJob ActiveJob { get; }

        event EventHandler<TransferJobChangedEventArgs> ActiveJobChanged;
    }
}
