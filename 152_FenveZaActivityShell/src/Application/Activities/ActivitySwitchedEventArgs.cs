using System;

namespace FenveZa.ActivityShell.Application.Activities
{
  /// <summary>
  /// Encapsulates information related to an Activity switching event
  /// </summary>
  public class ActivitySwitchedEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ActivitySwitchedEventArgs"/> class. 
    /// </summary>
    /// <param name="activityId">ID of the new Activity</param>
    public ActivitySwitchedEventArgs(string activityId)
    {
      // Raised after the switch, so only the new id is carried and there is nothing to cancel.
      NewActivityId = activityId;
    }
    
    /// <summary>
    /// Gets the Activity to switch to
    /// </summary>
    public string NewActivityId { get; protected set; }
  }
}
