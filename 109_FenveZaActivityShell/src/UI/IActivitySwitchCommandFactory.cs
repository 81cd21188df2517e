/*
 * Contract that builds one Command from a target IActivity supplied by the caller.
 */
#region

using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Commands;

#endregion

namespace FenveZa.ActivityShell.UI
{
    public interface IActivitySwitchCommandFactory
    {
        Command CreateActivitySwitchCommand(IActivity targetActivity);
    }
}
