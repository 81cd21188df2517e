using FenveZa.Common.Files;
using FenveZa.Devices;

namespace FenveZa.Services.TransferManager.UI.Functions
{
    /// <summary>
    /// Device checks the transfer dialogs use.
    /// </summary>
    public static class DeviceFunctions
    {
        /// <summary>
        /// True when the control board identifier (Pr 11.067) ends in a digit 5-9, the ARM board, as the
        /// firmware transfer reads it; an unread identifier counts as not ARM.
        /// </summary>
        public static bool IsARMProcessor(this IDevice device)
        {
            var parameter = device?.Parameter(11, 67);
            return parameter != null && parameter.Value.AsUInt % 10 >= 5;
        }

        /// <summary>
        /// Where a drive keeps its user program: the V2 program file on a drive with the ARM control board.
        /// </summary>
        public static string GetDriveUserProgramFilePath(IDevice device)
        {
            return device.IsARMProcessor() ? DeviceFilePaths.UserProgramFileV2 : DeviceFilePaths.UserProgramFile;
        }
    }
}
