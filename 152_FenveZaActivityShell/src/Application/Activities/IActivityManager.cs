using System.Collections.Generic;

namespace FenveZa.ActivityShell.Application.Activities
{
  /// <summary>
  /// Provides access to all NOVA Activities in the Host.
  /// </summary>
  public interface IActivityManager
  {
    /// <summary>
    /// An enumerable collection containing all activities.
    /// </summary>
    IEnumerable<IActivity> Activities { get; }

    /// <summary>
    /// The activity to be first activated.
    /// </summary>
    IActivity DefaultActivity { get; }
  }
}
