namespace FenveZa.Virgo.Views.Options.SafetyViews.State
{
    /// <summary>
    /// Safety State
    ///
    /// <note type="note">
    /// These states are assigned using P133 = [ 0,1,2 ]
    /// <see cref="SafetyViews.Parameters.Safety.SafetyMode"/>
    /// </note>
    /// </summary>
    enum SafetyMode
    {
        /// <summary>
        /// Values 0, 1 and 2 match the range of values written to P133 in the note above, so the
        /// order must stay fixed.
        /// </summary>
        Idle = 0,

        Operating,

        /// <summary>
        /// Safety Configuration Mode
        /// </summary>
        Configuring,
    }
}
