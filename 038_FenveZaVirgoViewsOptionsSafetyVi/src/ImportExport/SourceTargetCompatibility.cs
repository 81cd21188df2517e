namespace FenveZa.Virgo.Views.Options.SafetyViews.ImportExport
{
    /// <summary>
    /// How a drive of another project can take the source safety module's configuration.
    /// </summary>
    public enum SourceTargetCompatibility
    {
        /// <summary>The drive holds the source module itself.</summary>
        SourceIsTarget,

        /// <summary>A module of the same derivative and firmware: fully compatible.</summary>
        SameDerivativeSameFirmware,

        SameDerivativeDifferentFirmware,

        DifferentDerivative,

        TargetEmptySlotSameDerivative,

        TargetEmptySlotDifferentDerivative,

        TargetOccupiedSlotSameDerivative,

        TargetOccupiedSlotDifferentDerivative,

        TargetNoSafetySlots
    }
}
