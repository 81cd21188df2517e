namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration
{
    /* The intention is that each subsequent item should represent a higher
     * priority. E.g. if any part of the migration failed, then the credit
     * given is the lowest one [excluding Unknown] */

    /// <summary>
    /// Individual results for each location in the vicinity of
    /// a migration action.
    /// </summary>
    public enum MigrationResult
    {
        /// <summary>
        /// Unknown is 0, so it is also the default for an unassigned field.
        /// </summary>
        Unknown = 0,
        Success,

        /// <summary>
        /// Numeric order ranks the outcomes, so a new member's position sets its priority. Putting
        /// it anywhere but the end shifts the ranking of every later member.
        /// </summary>
        NoMigrationPossible,
        MigrationFailed_UnexpectedModuleVersion,
        MigrationFailed_NoSourceParameters,
        MigrationFailed_NoTargetParameters,
    }
}
