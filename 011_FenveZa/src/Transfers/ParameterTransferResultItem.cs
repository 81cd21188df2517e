/*
 * A transfer result entry tied to one parameter number and one slot.
 */
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Transfers {
    public class ParameterTransferResultItem : TransferResultItem {
        public ParameterNumber Parameter { get; private set; }
        public int Slot { get; private set; }
        public ValueStatus Status { get; private set; }
        /// <summary>
        /// Status is also passed to the base as its StatusCode, so both properties report the same
        /// value.
        /// </summary>
        public ParameterTransferResultItem(TransferResult result, ParameterNumber parameter, int slot, ValueStatus status, string text = "") : base(result, status, text) {
            Parameter = parameter;
            Slot = slot;
            Status = status;
        }
    }
}
