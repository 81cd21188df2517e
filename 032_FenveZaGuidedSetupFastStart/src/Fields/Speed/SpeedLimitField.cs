namespace FenveZa.GuidedSetup.FastStart.Fields.Speed
{
    /// <summary>
    /// This fields are used to by the XAML and in the C# to present the correct parameters
    /// for the XAML to bind to and to be later reconized in the C# as the appropriate type.
    /// </summary>
    public enum SpeedLimitField
    {
        /// <summary>
        /// Lower and upper reference clamps, shown only while speed limits apply.
        /// </summary>
        MinReferenceClamp,
        MaxReferenceClamp,
    }
}
