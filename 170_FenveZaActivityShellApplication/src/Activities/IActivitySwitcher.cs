using System;

namespace FenveZa.ActivityShell.Application.Activities
{
    /// <summary>
    /// Provides an interface for switching activities.
    /// </summary>
    public interface IActivitySwitcher
    {
        /// <summary>
        /// Gets the currently displayed activity id or an empty or null string if none currently displayed.
        /// </summary>
        string CurrentActivityId { get; }

        /// <summary>
        /// Request a switch to the specified activity.
        /// </summary>
        /// <param name="ActivityId">Unique id of activity to switch to.</param>
        /// <returns>True if switch was possible, otherwise False.</returns>
        bool SwitchActivity(string ActivityId);

        /// <summary>
        /// Event raised just before an activity is switched (can be cancelled by the event handler).
        /// </summary>
        event EventHandler<ActivitySwitchingEventArgs> ActivitySwitching;

        /// <summary>
        /// Event raised just after an activity has been switched to.
        /// </summary>
        event EventHandler<ActivitySwitchedEventArgs> ActivitySwitched;

    }
}
