/*
 * Base options shared by all transfers. It starts with FailureBehaviour.Default, which
 * ParameterTransferOptions sets again.
 */
namespace FenveZa.Services.Transfer
{
    public class TransferOptions
    {
        public TransferOptions()
        {
            FailureBehaviour = FailureBehaviour.Default;
        }

        public FailureBehaviour FailureBehaviour { get; set; }
    }
}
