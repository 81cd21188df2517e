namespace FenveZa.Setup.Controls.Tuning
{
    /// <summary>
    /// Numeric values follow declaration order, so reordering changes them.
    /// </summary>
    public enum AutoTuneMode
    {
        /// <summary>
        /// Zero, so default(AutoTuneMode) is None.
        /// </summary>
        None,
        Standard,
        Inertia,
        // The name the drive setup workspace's auto-tune tool (FenveZa.Setup.Workspaces.DriveSetup) uses.
        AutoTune = Standard
    }
}
