/*
 * Adds a parameter number and slot to a transfer result item. The constructor passes status to the
 * base as well as storing it, so Status and the inherited StatusCode hold the same value.
 */
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Services.Transfer
{
    public class ParameterTransferResultItem : TransferResultItem
    {
        public ParameterNumber Parameter { get; private set; }

        public int Slot { get; private set; }

        public ValueStatus Status { get; private set; }

        public ParameterTransferResultItem(TransferResult result, ParameterNumber parameter, int slot, ValueStatus status, string text = "")
            : base(result, status, text)
        {
            Parameter = parameter;
            Slot = slot;
            Status = status;
        }
    }
}
