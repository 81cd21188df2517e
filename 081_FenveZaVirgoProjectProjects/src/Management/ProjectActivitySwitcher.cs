/*
 * Switches the shell to the project activity and later back to the one that was showing before.
 * The previous activity id is kept only when a switch actually happened, and
 * RestorePreviousActivity consumes it once, so a restore without a matching switch does nothing.
 */
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.Virgo.ProjectActivity.Projects.Management;

namespace FenveZa.Virgo.Project.Projects.Management
{
    /// <summary>
    /// The project activity switcher.
    /// </summary>
    [Export(typeof(IProjectActivitySwitcher))]
    public class ProjectActivitySwitcher : IProjectActivitySwitcher
    {
        private const string ProjectActivityId = "Virgo.Activity.Project";

        [Import]
        private IActivityManager _activityManager;

        [Import]
        private IActivitySwitcher _activitySwitcher;

        private string _previousActivityId;

        /// <summary>
        /// Switches to project activity.
        /// </summary>
        public void SwitchToProjectActivity()
        {
            // Cleared first, so calling this while the project activity is already current leaves
            // nothing to restore.
            _previousActivityId = null;

            if (_activitySwitcher.CurrentActivityId != ProjectActivityId)
            {
                var activity = GetActivity(ProjectActivityId);
                // No switch happens if no activity with the project id is registered.
                if (activity != null)
                {
                    _previousActivityId = _activitySwitcher.CurrentActivityId;
                    _activitySwitcher.SwitchActivity(ProjectActivityId);
                }
            }
        }

        /// <summary>
        /// Restores the previous activity.
        /// </summary>
        public void RestorePreviousActivity()
        {
            if (string.IsNullOrEmpty(_previousActivityId))
            {
                return;
            }

            if (_activitySwitcher.CurrentActivityId != _previousActivityId)
            {
                var activity = GetActivity(_previousActivityId);
                // Switches back only if the previous activity is still registered; the id is
                // cleared either way.
                if (activity != null)
                {
                    _activitySwitcher.SwitchActivity(activity.ActivityId);
                }
            }

            _previousActivityId = null;
        }

        private IActivity GetActivity(string activityId)
        {
            return _activityManager.Activities.FirstOrDefault(a => a.ActivityId == activityId);
        }
    }
}
