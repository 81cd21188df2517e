using System;
using System.Collections.Generic;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Migration.Migrations
{
    /// <summary>
    /// Specifies an interface layout for any migration fragment to a database version.
    ///
    /// The specific actions will be injected, sourced from another migration fragment.
    /// </summary>
    internal interface IMigration
    {
        /// <summary>
        /// With ToVersion, this is what callers use to choose which migration runs next. A
        /// fragment's range should therefore line up with the next fragment's starting version.
        /// </summary>
        DatabaseVersion FromVersion { get; }

        DatabaseVersion ToVersion { get; }

        /// <summary>
        /// Settable so the actions can be injected from another fragment. Migrate runs them after
        /// its own changes, in list order.
        /// </summary>
        IList<Action<MigrationContext>> SpecificActions { get; set; }

        /// <summary>
        /// This method is expected to migrate the contained data [if needed] and call
        /// the specific actions afterwards... The migration framework [callers] will use the
        /// FromVersion and ToVersion to determine which migration to call next.
        /// </summary>
        /// <param name="context">Specific parameter instances to be updated</param>
        void Migrate(MigrationContext context);
    }
}
