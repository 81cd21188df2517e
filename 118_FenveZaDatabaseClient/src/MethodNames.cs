namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// The names the device looks its plug-in methods up by.
    /// </summary>
    public static class MethodNames
    {
        public const string Default = "Default";
        public const string Destination = "Destination";
        public const string IsGeneralPurposeUnit = "IsGeneralPurposeUnit";
        public const string UnitConversion = "UnitConversion";
        public const string ValueProviderInitialisation = "ValueProviderInitialisation";
    }
}
