namespace FenveZa.Transfers {
    public class TransferDialogResult {
        public TransferDialogResult(ITransferJob job) {
            Job = job;
            // A null job reports Failed rather than throwing.
            Result = job == null
                ? TransferResult.Failed
                : job.Result;
        }

        public TransferResult Result { get; }
        public ITransferJob Job { get; }
    }
}
