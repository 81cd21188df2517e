namespace FenveZa.Core.OEM
{
    /// <summary>
    /// Resource keys of the OEM branding values (entries of the OEM ResourceDictionary the host
    /// merges into the application resources). Read them with <see cref="OEMInfo.Get(string, object)"/>.
    /// </summary>
    public static class OEMKeys
    {
        public const string ApplicationName = "OEMApplicationName";
        public const string InternalApplicationName = "OEMInternalApplicationName";
        public const string CompanyName = "OEMCompanyName";
        public const string Copyright = "OEMCopyright";
        public const string CompanyFolderName = "OEMCompanyFolderName";
        public const string ApplicationFolderName = "OEMApplicationFolderName";
        public const string CommonApplicationFolderName = "OEMCommonApplicationFolderName";
        public const string SupportedDriveProductIds = "OEMSupportedDriveProductIds";
        public const string DefaultProjectFileName = "OEMDefaultProjectFileName";
        public const string DefaultProjectFileExtension = "OEMDefaultProjectFileExtension";
        public const string WebGettingStartedUrl = "OEMWebGettingStartedUrl";
    }
}
