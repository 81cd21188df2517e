/*
 * Four scan-task states, of which Pending is the default value.
 */
using FenveZa.Common.Utils;
using FenveZa.Comms.UI.DriveModels;

namespace FenveZa.Comms.UI.ViewModels
{
    public enum ScanTaskStatus
    {
        Pending,
        Active,
        Completed,
        Failed
    }
}
