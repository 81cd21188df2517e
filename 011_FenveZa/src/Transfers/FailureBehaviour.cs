namespace FenveZa.Transfers
{
    /// <summary>
    /// How a transfer reacts to group failures; Default hands the choice to the job type.
    /// </summary>
    public enum FailureBehaviour
    {
        /// <summary>Use default behaviour (the exact behaviour depends on the job type)</summary>
        Default,
        /// <summary>Ignore group failures until the end of the operation, then the operation as a whole will fail</summary>
        Ignore,
        /// <summary>Fail the operation immediately on any group failure (e.g. when writing parameters to drive)</summary>
        FailImmediately,
        /// <summary>Fail the operation if a group failure occurs repeatedly more than a given number of times consecutively</summary>
        FailOnConsecutive,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        Abort = FailImmediately,
        StepThroughEachParameter = 4
    }
}
