namespace FenveZa.DatabaseClient
{
    /// <summary>
    /// The names of the database properties of devices and parameters (DisplayName1..4 and
    /// SerialNumber1..2 are the words of the combined DisplayName and SerialNumber).
    /// </summary>
    public static class PropertyNames
    {
        public const string DisplayName = "DisplayName";
        public const string DisplayName1 = "DisplayName1";
        public const string DisplayName2 = "DisplayName2";
        public const string DisplayName3 = "DisplayName3";
        public const string DisplayName4 = "DisplayName4";
        public const string Mode = "Mode";
        public const string Model = "Model";
        public const string SerialNumber = "SerialNumber";
        public const string SerialNumber1 = "SerialNumber1";
        public const string SerialNumber2 = "SerialNumber2";
        public const string Value = "Value";
        public const string VoltageRating = "VoltageRating";
    }
}
