/*
 * Event data for one slot of a parameter file transfer: the job, file, connection and slot number.
 * A handler sets Result, or sets Cancel with a CancelReason.
 */
using FenveZa.Connection;
using FenveZa.Parameters;
using FenveZa.Slots;

namespace FenveZa.Transfers {
    public class ParameterFileTransferEventArgs {
        public ParameterFileTransferEventArgs(ITransferJob job, IParameterFile file, IConnection connection, int slot) {
            Job = job;
            ParameterFile = file;
            Slot = slot;
            Connection = connection;
        }

        public ITransferJob Job { get; private set; }
        public IParameterFile ParameterFile { get; private set; }

        /// <summary>
        /// Looked up from the file on each read; returns null when there is no parameter file.
        /// </summary>
        public IFileSlotData SlotData {
            get { return ParameterFile == null ? null : ParameterFile.Slot(Slot); }
        }

        public IConnection Connection { get; private set; }
        public int Slot { get; private set; }
        public TransferResult Result { get; set; }
        public bool Cancel { get; set; }
        public TransferResultItem CancelReason { get; set; }
    }
}
