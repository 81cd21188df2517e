/*
 * Observable status of a user program in a device slot, with caption, numeric status and flags,
 * plus Start and Stop methods that return a bool.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Functions.UserPrograms
{
    using System.ComponentModel;
    using Connect.Extensions;

    public interface IUserProgramStatus : INotifyPropertyChanged
    {
        IConnectDevice Device { get; }
        string Caption { get; }
        int SlotNumber { get; }
        bool HasUserProgram { get; }
        bool IsStoppable { get; }
        int Status { get; }
        bool Start();
        bool Stop();
    }
}
