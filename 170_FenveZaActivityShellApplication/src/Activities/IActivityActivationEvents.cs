namespace FenveZa.ActivityShell.Application.Activities
{
    /// <summary>
    /// Kept apart from IActivity, so an activity implements it only if it needs to be told when it
    /// is switched to or away from.
    /// </summary>
    public interface IActivityActivationEvents
    {
        /// <summary>
        /// Implement method to respond when activity is activated.
        /// </summary>
        void OnActivation();

        /// <summary>
        /// Implement method to respond when activity is deactivated.
        /// </summary>
        void OnDeactivation();
    }
}
