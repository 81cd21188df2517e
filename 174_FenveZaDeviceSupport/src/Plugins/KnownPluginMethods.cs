/*
 * Holds string constants whose values each equal their own member names, for example ClearTrip is
 * "ClearTrip" and Save is "Save". Callers can compare against these constants instead of retyping
 * the names.
 */
namespace FenveZa.DeviceSupport.Plugins
{
    /// <summary>
    /// Being const, each value is copied into any compiled caller, so a changed value reaches other
    /// assemblies only after they are rebuilt, and renaming a member leaves its text as it is
    /// unless the value is edited too.
    /// </summary>
    internal static class KnownPluginMethods
    {
        public const string CanClearTrip = "CanClearTrip";
        public const string ClearTrip = "ClearTrip";
        public const string Default = "Default";
        public const string Destination = "Destination";
        public const string GetDiagnosticsIdentifier = "GetDiagnosticsIdentifier";
        public const string GetHardwareVersion = "GetHardwareVersion";
        public const string GetHelpIdentifier = "GetHelpIdentifier";
        public const string GetImageIdentifier = "GetImageIdentifier";
        public const string GetResourceIdentifier = "GetResourceIdentifier";
        public const string IsDriveActive = "IsDriveActive";
        public const string IsGeneralPurposeUnit = "IsGeneralPurposeUnit";
        public const string PropertyChanged = "PropertyChanged";
        public const string Reset = "Reset";
        public const string Save = "Save";
        public const string UnitConversion = "UnitConversion";
        public const string UnitDictionaryConversion = "UnitDictionaryConversion";
        public const string ValueProviderInitialisation = "ValueProviderInitialisation";
        public const string NvDataSupportsCompressed1BitParameters = "NvDataSupportsCompressed1BitParameters";
    }
}
