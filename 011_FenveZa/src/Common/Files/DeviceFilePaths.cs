/*
 * Holds path strings for files and folders on a device, grouped under par, scope, sys, fw and ram
 * roots. The fields are public static and not readonly, so any code can reassign them at run time.
 */
namespace FenveZa.Common.Files
{
    public static class DeviceFilePaths
    {
        public static string AllParametersFile = "/par/all";
        public static string MacroParameterFile = "/par/macro";
        public static string DifferenceFromDefaultFile = "/par/diff";
        public static string OptimisedAllParametersFile = "/par/all2";
        public static string OptimisedDifferenceFromDefaultFile = "/par/diff2";
        public static string OptimisedRequestedParametersFile = "/par/req";
        /// <summary>
        /// Ends in a slash, like RamFilePath, unlike the file paths around it.
        /// </summary>
        public static string DriveScopePath = "/scope/";
        public static string UserProgramFile = "/sys/prog/user";
        public static string UserProgramFileV2 = "/sys/prog/user_v2";
        public static string FirmwareFile = "/fw/app";
        public static string RamFilePath = "/ram/uf/";
    }
}
