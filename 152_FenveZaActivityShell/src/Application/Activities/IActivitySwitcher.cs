using System;

namespace FenveZa.ActivityShell.Application.Activities
{
  /// <summary>
  /// Provides Activity switching capability to the Host
  /// </summary>
  public interface IActivitySwitcher
  {
    /// <summary>
    /// Provides the ID of the current activity
    /// </summary>
    string CurrentActivityId { get; }

    /// <summary>
    /// Switches to a different Activity
    /// </summary>
    /// <param name="ActivityId">Identifier of the Activity to switch to</param>
    /// <returns>True if successful, otherwise false</returns>
    bool SwitchActivity(string ActivityId);

    /// <summary>
    /// Occurs when Activity switching is about to occur
    /// </summary>
    event EventHandler<ActivitySwitchingEventArgs> ActivitySwitching;

    /// <summary>
    /// Occurs when Activity has been switched to
    /// </summary>
    event EventHandler<ActivitySwitchedEventArgs> ActivitySwitched;
  }
}
