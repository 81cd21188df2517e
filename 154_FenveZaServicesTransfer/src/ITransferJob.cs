/*
 * Declares the contract every transfer job meets. It has display fields, a fixed direction and
 * device, and size, time taken and a queue id. Callers drive a job with Preview, Start, Cancel and
 * Reset, where each of these but Reset returns a bool. They observe it through State, Result,
 * StatusCode, the result item list, and events for state, completion, progress and preview. Parent
 * links the job into an ICompoundTransferJob.
 */
using System;
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.Services.Transfer
{
    public interface ITransferJob
    {
        string Title { get; set; }

        Uri ImageSource { get; set; }

        string Category { get; set; }

        TransferType Type { get; set; }

        TransferDirection Direction { get; }

        IDevice Device { get; }

        long Size { get; set; }

        TimeSpan TimeTaken { get; }

        int QueueId { get; set; }

        ICompoundTransferJob Parent { get; set; }

        bool Preview();

        bool Start();

        bool Cancel();

        void Reset();

        bool IsEnabled { get; set; }

        bool StartInBackground { get; }

        bool CanGoToBackground { get; }

        bool CanCancel { get; }

        TransferState State { get; }

        TransferResult Result { get; }

        ValueStatus StatusCode { get; }

        TransferResultItemList TransferResultList { get; }

        event EventHandler StateChanged;

        event EventHandler TransferCompleted;

        event EventHandler<TransferProgressEventArgs> ProgressChanged;

        event EventHandler<TransferPreviewEventArgs> PreviewCompleted;
    }
}
