/*
 * Commands that check a command context and hand back check parameters through an out argument.
 */
namespace FenveZa.Virgo.ProjectActivity.Commands
{
    public interface ICheckableExecutionCommand
    {
        bool CheckExecution(ActivityShell.Commands.CommandContext commandContext, out object chkParams);
    }
}
