/*
 * Defines four sort keys: protocol, drive type, fitted options and status.
 */
using FenveZa.Common.Utils;

namespace FenveZa.Comms.UI.DriveModels
{
    public enum SortBy
    {
        Protocol,
        DriveType,
        OptionsFitted,
        Status,
    }
}
