using System.Collections.Generic;

namespace FenveZa.ActivityShell.Application.Activities
{
    /// <summary>
    /// DefaultActivity is the first entry of Activities, so the order of Activities decides which
    /// activity is the default.
    /// </summary>
    public interface IActivityManager
    {
        /// <summary>
        /// Gets an enumerable list of all available activities.
        /// </summary>
        IEnumerable<IActivity> Activities { get; }

        /// <summary>
        /// Get the default activity - first on the list of activities loaded.
        /// </summary>
        IActivity DefaultActivity
        {
            get;
        }

    }
}
