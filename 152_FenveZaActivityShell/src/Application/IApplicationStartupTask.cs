namespace FenveZa.ActivityShell.Application
{
  /// <summary>
  /// Represents an object that can be invoked on application startup
  /// </summary>
  public interface IApplicationStartupTask
  {
    /// <summary>
    /// Executes the application startup task
    /// </summary>
    void ExecuteApplicationStartupTask();

    /// <summary>
    /// Executes this task when application is ready to run.
    /// </summary>
    void ExecuteApplicationReadyTask();
  }
}
