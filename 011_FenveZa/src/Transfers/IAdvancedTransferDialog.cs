/*
 * Shows a transfer dialog for a root object and a direction, and returns a nullable bool.
 */
using System;
using FenveZa.Devices;

namespace FenveZa.Transfers
{
    public interface IAdvancedTransferDialog
    {
        Nullable<bool> ShowDialog(object rootObject, TransferDirection direction);
    }
}
