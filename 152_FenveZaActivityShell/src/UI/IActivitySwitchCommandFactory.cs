/*
 * Factory contract that builds a shell Command for switching to the given target activity.
 */
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Commands;

namespace FenveZa.ActivityShell.UI
{
    public interface IActivitySwitchCommandFactory
    {
        Command CreateActivitySwitchCommand(IActivity targetActivity);
    }
}
