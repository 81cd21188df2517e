/*
 * Exposes an ordered sequence of user program statuses along with run and stop commands.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions
{
    using System.Linq;
    using Functions.UserPrograms;
    using System.Windows.Input;

    public interface IStartStopUserPrograms
    {
        IOrderedEnumerable<IUserProgramStatus> UserPrograms { get; }
        ICommand RunCommand { get; }
        ICommand StopCommand { get; }
    }
}
