namespace FenveZa.Virgo.UI.Views.GT8.Ramps
{
    /// <summary>
    /// Enumeration of the mode of operation of the drive.
    /// </summary>
    public enum DriveModes
    {
        /// <summary>
        /// The dialog compares these as ints, so reordering changes OpenLoop's value.
        /// </summary>
        None,
        OpenLoop,
        RfcA,
        RfcS,
        Regen
    }
}
