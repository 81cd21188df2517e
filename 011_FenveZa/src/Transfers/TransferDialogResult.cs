namespace FenveZa.Transfers {
    public class TransferDialogResult {
        public TransferDialogResult(ITransferJob job) {
            Job = job;
            // A null job reports Error rather than throwing.
            Result = job == null
                ? TransferResult.Error
                : job.Result;
        }

        public TransferResult Result { get; }
        public ITransferJob Job { get; }
    }
}
