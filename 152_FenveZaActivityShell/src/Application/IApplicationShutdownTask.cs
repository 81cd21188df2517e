namespace FenveZa.ActivityShell.Application
{
  /// <summary>
  /// Represents an object that can be invoked on application shutdown
  /// </summary>
  public interface IApplicationShutdownTask
  {
    /// <summary>
    /// Executes the application shutdown task
    /// </summary>
    bool ExecuteApplicationShutdownTask();
  }
}
