/*
 * Carries one parameter file transfer step to IParameterFileTransferListener. The job, file,
 * connection and slot number are fixed at construction. Result, Cancel and CancelReason stay
 * settable so that a handler can answer.
 */
using FenveZa.Connection;
using FenveZa.Parameters;
using FenveZa.Slots;

namespace FenveZa.Services.Transfer
{
    public class ParameterFileTransferEventArgs
    {
        public ParameterFileTransferEventArgs(ITransferJob job, IParameterFile file, IConnection connection, int slot)
        {
            Job = job;
            ParameterFile = file;
            Slot = slot;
            Connection = connection;
        }

        public ITransferJob Job { get; private set; }

        public IParameterFile ParameterFile { get; private set; }

        public IFileSlotData SlotData
        {
            // Resolves the slot on every read by calling Slot on the file with the stored number.
            // A null file gives null instead of throwing.
            get { return ParameterFile != null ? ParameterFile.Slot(Slot) : null; }
        }

        public IConnection Connection { get; private set; }

        public int Slot { get; private set; }

        public TransferResult Result { get; set; }

        public bool Cancel { get; set; }

        public TransferResultItem CancelReason { get; set; }
    }
}
