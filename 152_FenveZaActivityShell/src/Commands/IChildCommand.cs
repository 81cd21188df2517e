/*
 * Contract exposing a read-only integer Index for a child command.
 */
namespace FenveZa.ActivityShell.Commands
{
    public interface IChildCommand
    {
        int Index { get; }
    }
}
