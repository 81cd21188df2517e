namespace FenveZa.Core
{
    /// <summary>
    /// The running application; the shell exports itself under this contract.
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// Runs the shutdown tasks and ends the application; false (and the application keeps running)
        /// when a task refuses. The main frame calls it when its window is closed.
        /// </summary>
        bool Shutdown();

        /// <summary>
        /// Runs the second phase of the startup tasks (layout reset, context help registration, ...). The main frame
        /// calls it once its window has loaded.
        /// </summary>
        void ExecuteApplicationReadyTasks();
    }
}
