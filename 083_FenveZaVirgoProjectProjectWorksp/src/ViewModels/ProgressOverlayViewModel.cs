/*
 * Tracks one progress task for the workspace overlay through a small state machine. Start shows
 * the overlay and spinner and clears the text. AppendProgress builds up the text under a lock, and
 * ThrowIfCancellationRequested turns a pending cancel into an OperationCanceledException. Stop
 * writes a closing line and hides the spinner; unless the overlay is user-closable, it also hides
 * the overlay and returns to NotActive. MEF hands one shared instance to every importer of either
 * export.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.Project.ProjectWorkspace.Events;
using FenveZa.Virgo.Project.ProjectWorkspace.Options;
using FenveZa.Virgo.Project.ProjectWorkspace.Strings;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;

namespace FenveZa.Virgo.Project.ProjectWorkspace.ViewModels
{
    /// <summary>
    /// The progress overlay shown over the project workspace while a progress task runs.
    /// </summary>
    [Export(typeof(IProgressOverlay))]
    [Export(typeof(ProgressOverlayViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProgressOverlayViewModel : ViewModelBase, IProgressOverlay
    {
        /// <summary>
        /// Guards ProgressText: += reads and then writes, so two appends at once could lose a
        /// message without the lock.
        /// </summary>
        private readonly object _textLock = new object();
        private ProgressState _state = ProgressState.NotActive;
        private bool _isSpinnerVisible;

        /// <summary>
        /// Raised when the spinner is shown (progress starts) or hidden (progress stops).
        /// </summary>
        public event EventHandler<IsSpinnerVisibleChangedEventArgs> IsSpinnerVisibleChanged;

        public bool IsManuallyClosable { get; set; }

        public string Title { get; private set; }

        public string Subtitle { get; private set; }

        public string ProgressText { get; private set; } = string.Empty;

        public bool IsVisible { get; private set; }

        public bool IsSpinnerVisible
        {
            get { return _isSpinnerVisible; }
            private set
            {
                // The notification and the event fire only on a real change, so hiding an already
                // hidden spinner raises nothing.
                if (_isSpinnerVisible != value)
                {
                    _isSpinnerVisible = value;
                    RaisePropertyChanged(nameof(IsSpinnerVisible));
                    IsSpinnerVisibleChanged?.Invoke(this, new IsSpinnerVisibleChangedEventArgs(value));
                }
            }
        }

        internal ProgressState State
        {
            get { return _state; }
        }

        public void Start(string title)
        {
            Start(title, null);
        }

        public void Start(string title, string subtitle)
        {
            Title = title;
            Subtitle = subtitle;
            lock (_textLock)
            {
                ProgressText = string.Empty;
            }
            // The state changes before any notification goes out, so handlers reading State
            // already see InProgress.
            _state = ProgressState.InProgress;
            IsVisible = true;
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(Subtitle));
            RaisePropertyChanged(nameof(ProgressText));
            RaisePropertyChanged(nameof(IsVisible));
            // The spinner is set last, so its event follows the title, text and visibility
            // notifications.
            IsSpinnerVisible = true;
        }

        public void AppendProgress(string message)
        {
            lock (_textLock)
            {
                ProgressText += message;
            }
            // Raised outside the lock, so handlers never run while it is held.
            RaisePropertyChanged(nameof(ProgressText));
        }

        public void AppendProgressLine(string message)
        {
            AppendProgress(message + Environment.NewLine);
        }

        public void ThrowIfCancellationRequested()
        {
            if (_state == ProgressState.Cancelling)
            {
                // Cancelling turns into Cancelled here, so a second call does not throw again.
                _state = ProgressState.Cancelled;
                throw new OperationCanceledException(SR.ProgressCancelledMessage);
            }
        }

        public void Stop()
        {
            bool cancelled = _state == ProgressState.Cancelling || _state == ProgressState.Cancelled;
            _state = cancelled ? ProgressState.Cancelled : ProgressState.Completed;
            // Example: Stop during Cancelling gives state Cancelled and appends the cancelled
            // message plus a new line; otherwise the state is Completed and the completed message
            // is added.
            AppendProgressLine(cancelled ? SR.ProgressCancelledMessage : SR.ProgressCompletedMessage);
            IsSpinnerVisible = false;

            // An overlay the user may close stays up so its messages can be read.
            if (!IsManuallyClosable)
            {
                IsVisible = false;
                // Only an overlay that closes itself returns to NotActive; a manually closable one
                // keeps Cancelled or Completed.
                _state = ProgressState.NotActive;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
    }
}
