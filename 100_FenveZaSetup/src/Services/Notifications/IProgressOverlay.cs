/*
 * Declares a disposable progress overlay with change notification. It reports text with an
 * optional post delay and closes at once or after a delay.
 */
namespace FenveZa.Setup.Services.Notifications {

    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    public interface IProgressOverlay : IDisposable, INotifyPropertyChanged {

        string CurrentText { get; }
        TimeSpan PostDelay { get; }
        Task Report(string progress);
        Task Report(string progress, TimeSpan postDelay);
        void Close();
        Task Close(TimeSpan preDelay);
    }
}
