/*
 * Declares a dialog that is shown for a CTItem root and a direction, and returns a nullable bool.
 */
using FenveZa.Core.Data;

namespace FenveZa.Services.Transfer
{
    public interface IAdvancedTransferDialog
    {
        bool? ShowDialog(CTItem rootCtItem, TransferDirection direction);
    }
}
