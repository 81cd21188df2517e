namespace FenveZa.Services.Transfer.TransferManager
{
    /// <summary>
    /// Contains the locations of required files on the Drive.
    /// </summary>
    public static class DriveFileNames
    {
        /// <summary>
        /// Fields are static but not readonly, so any caller can reassign a path and every later
        /// reader in the process sees the new value.
        /// </summary>
        public static string Gt8AllParametersFile = "/par/all";
        public static string Gt8MacroParameterFile = "/par/macro";

        /// <summary>
        /// Difference to Factory Default Parameters
        /// </summary>
        public static string Gt8DfdParameterFile = "/par/diff";
        public static string Gt8DriveScopeFile = "/scope/00";
    }
}
