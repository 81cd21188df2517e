/*
 * Observable condition: Initialise with a host first, then ManageEventHandlers and Activate;
 * IsTriggered and Message report the result.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions
{
    using System.ComponentModel;
    using Connect.Extensions;

    public interface ICondition : INotifyPropertyChanged
    {
        void Initialise(IConnectViewHost3 connectViewHost);
        void ManageEventHandlers(bool isAdd);
        void Activate();
        bool IsTriggered { get; }
        string Message { get; }
    }
}
