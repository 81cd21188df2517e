/*
 * Switches to the project activity, and restores the previous activity.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Management
{
    public interface IProjectActivitySwitcher
    {
        #region Methods

        void SwitchToProjectActivity();

        void RestorePreviousActivity();

        #endregion
    }
}
