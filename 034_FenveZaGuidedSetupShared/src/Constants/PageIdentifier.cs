namespace FenveZa.GuidedSetup.Shared.Constants
{
    /// <summary>
    /// Identifiers of the guided setup pages; a page's tab title is the resource "AoiViewTab" + its name.
    /// </summary>
    public enum PageIdentifier
    {
        AutoAndManual,
        Cascade,
        Configuration,
        DryWell,
        MotorAndFeedback,
        OptionModule,
        PID,
        PowerSupply,
        PumpCleaning,
        StartAndStop,
        Status,
        Summary,
        VolumeAndFlow,
    }
}
