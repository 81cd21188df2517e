namespace FenveZa.ActivityShell.Application.Activities
{
  /// <summary>
  /// Functionality to be implemented by activities, allowing them to respond to activation events.
  /// </summary>
  public interface IActivityActivationEvents
  {
    /// <summary>
    /// Called when the Activity is activated (switched to).
    /// </summary>
    void OnActivation();

    /// <summary>
    /// Called when the Activity is deactivated.
    /// </summary>
    void OnDeactivation();
  }
}
