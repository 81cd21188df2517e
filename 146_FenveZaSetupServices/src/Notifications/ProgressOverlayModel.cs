using System;
using System.Threading.Tasks;
using static FenveZa.Setup.Core;
using FenveZa.Setup.ViewModels;
using NLog;

namespace FenveZa.Setup.Services.Notifications
{
    /// <summary>
    /// Displays the current progress text in an overlay.
    /// 
    /// When the user calls the Report method, this object:
    /// 1. Displays the progress Report
    /// 2. Waits for 1 second (to allow time for it to be read).
    /// </summary>
    public class ProgressOverlayModel : PropertyChangedBase,  IProgressOverlay
    {
        /// <summary>
        /// Every Report call is traced, so a progress sequence can be rebuilt from the log when
        /// trace level is on.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private string _current;
        private readonly object _context;

        private IProgress<string> Progress { get; }

        /// <summary>
        /// This text should not be treated as transient.  It should be visible until you change it.
        /// </summary>
        public string CurrentText
        {
            get { return _current; }
            private set
            {
                // Skipping equal values stops PropertyChanged from firing when the same text is
                // reported twice in a row.
                if (value == _current)
                {
                    return;
                }
                _current = value;
                OnPropertyChanged();
            }
        }

        /// <inheritdoc />
        public TimeSpan PostDelay { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressOverlayModel"/> class.
        /// </summary>
        /// <param name="context"> Context.</param>
        public ProgressOverlayModel(object context)
        {
            _context = context;
            // Progress<string> captures the SynchronizationContext at construction, so build this
            // on the UI thread. Updates are then posted there, not applied inline.
            Progress = new Progress<string>(InternalUpdateProgress);
            // Default reading pause after each Report; for example, three Reports in a row hold
            // the caller for about 3 seconds.
            PostDelay = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Method to update progress of the display.
        /// Note: The method will suspend execution of any code after it for a short while
        /// as it waits to allow the user to read the content before more content is displayed.
        /// </summary>
        /// <param name="progress">Progress Data.</param>
        /// <returns>Task.</returns>
        public async Task Report(string progress)
        {
            await Report(progress, PostDelay);
        }

        /// <summary>
        /// Method to update progress of the display.
        /// Note: The method will suspend execution of any code after it for a short while
        /// as it waits to allow the user to read the content before more content is displayed.
        /// </summary>
        /// <param name="progress">Progress Data.</param>
        /// <param name="postDelay">After delay.</param>
        /// <returns>Task.</returns>
        public async Task Report(string progress, TimeSpan postDelay)
        {
            // The text update is posted, not applied at once, so CurrentText can change slightly
            // after this returns.
            Progress.Report(progress);

            Logger.Trace("Progress (" + progress + ")");
            // Awaiting callers are held for the whole delay; a zero TimeSpan gives no pause.
            await Task.Delay(postDelay);
        }


        /// <summary>
        /// Close the overlay immedially.
        /// </summary>
        public async void Close()
        {
            await Close(TimeSpan.Zero);
        }


        /// <summary>
        /// Closes the overlay after the given delay.
        /// </summary>
        /// <param name="preDelay">Pre delay.</param>
        /// <returns> TAsk.</returns>
        public async Task Close(TimeSpan preDelay)
        {
            Logger.Trace("Closing Overlay");
            // The delay runs before the clear, so the last reported text stays visible for
            // preDelay.
            await Task.Delay(preDelay);
            // Clears by the same context the overlay was displayed with; a different context would
            // leave this overlay up.
            await OverlayManager.Clear(_context);
        }

        private void InternalUpdateProgress(string value)
        {
            CurrentText = value;
        }

        public void Dispose()
        {
            // Dispose returns before the overlay is actually cleared, because Close runs
            // asynchronously.
            Close();
        }
    }
}
