namespace FenveZa.Virgo.Views.Options.SafetyViews.DeviceCompatibility
{
    /// <summary>
    /// The outcome of checking a device's firmware against what the safety module accepts.
    /// </summary>
    public enum CompatibilityResult
    {
        Valid,
        BelowMinimum,
        AboveMaximum,
        InBlackList,
        NotInWhiteList,
        Invalid
    }
}
