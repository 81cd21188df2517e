/*
 * Observable service that publishes a sequence of user program statuses.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Functions.UserPrograms
{
    using System.Collections.Generic;
    using System.ComponentModel;

    public interface IUserProgramStatusService : INotifyPropertyChanged
    {
        IEnumerable<IUserProgramStatus> UserPrograms { get; }
    }
}
