using System.ComponentModel;

namespace FenveZa.ActivityShell.Application.Activities
{
  /// <summary>
  /// Encapsulates information related to an Activity switching event
  /// </summary>
  public class ActivitySwitchingEventArgs : CancelEventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ActivitySwitchingEventArgs"/> class. 
    /// </summary>
    /// <param name="oldActivityId">ID of the old Activity</param>
    /// <param name="newActivityId">ID of the new Activity</param>
    public ActivitySwitchingEventArgs(string oldActivityId, string newActivityId)
    {
      // Cancel starts false and a handler may set it to veto the switch; the ids can be reassigned
      // only by subclasses.
      OldActivityId = oldActivityId;
      NewActivityId = newActivityId;
    }
    
    /// <summary>
    /// Gets the Activity to switch from
    /// </summary>
    public string OldActivityId { get; protected set; }

    /// <summary>
    /// Gets the Activity to switch to
    /// </summary>
    public string NewActivityId { get; protected set; }
  }
}
