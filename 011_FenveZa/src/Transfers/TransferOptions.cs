/*
 * Base transfer options holding only the failure behaviour, defaulting to
 * FailureBehaviour.Default.
 */
namespace FenveZa.Transfers {
    public class TransferOptions {
        public TransferOptions() {
            FailureBehaviour =  FailureBehaviour.Default;
        }

        public FailureBehaviour FailureBehaviour { get; set; }
    }
}
