namespace FenveZa.ActivityShell.Application
{
    /// <summary>
    /// Interface that defines a startup task to be executed upon application launch.
    /// </summary>
    /// <remarks>
    /// Any class that wishes to be executed upon application startup should export itself via
    /// MEF under the <see cref="IApplicationStartupTask"/> type contract.
    /// </remarks>
    public interface IApplicationStartupTask
    {
        /// <summary>
        /// Method giving any task a chance to execute upon application startup.
        /// </summary>
        void ExecuteApplicationStartupTask();
    }
}
