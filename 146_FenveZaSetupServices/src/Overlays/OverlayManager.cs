using System;
using System.Threading;
using System.Threading.Tasks;
using FenveZa.Setup.Services.Notifications;

namespace FenveZa.Setup.Services.Overlays
{
    /// <summary>
    /// Raises requests to show and clear overlays.
    /// </summary>
    public class OverlayManager : IOverlayManager
    {
        /// <summary>
        /// Raised synchronously on the caller's thread; with no subscriber, every Display and Clear
        /// call is silently dropped.
        /// </summary>
        public event EventHandler<OverlayEventArgs> OverlayRequested;
        public event EventHandler<ClearOverlayEventArgs> ClearOverlay;

        /// <summary>
        /// Returns an IProgressOverlay object that has been already requested to the parent window.
        /// </summary>
        /// <param name="context">The context of the shown window.</param>
        /// <returns>An IProgressOverlay object.</returns>
        public IProgressOverlay DisplayProgress(object context)
        {
            // The overlay model is itself the overlay content, so the view can bind to its
            // CurrentText directly.
            ProgressOverlayModel progressOverlayModel = new ProgressOverlayModel(context);

            // No cancellation token is passed, so the overlay stays up until Clear or ClearAll is
            // called with this same context.
            Display(context, progressOverlayModel, CancellationToken.None);
            return progressOverlayModel;
        }

        /// <summary>
        /// Display Overlay
        /// </summary>
        /// <param name="context">The context of this message</param>
        /// <param name="content">Content to display</param>
        /// <param name="cancel">To Cancel.</param>
        public void Display(object context, object content, CancellationToken cancel)
        {
            OverlayRequested?.Invoke(this, new OverlayEventArgs(context, content, cancel));
        }


        public void Display(object context, object content, TimeSpan duration)
        {
            OverlayRequested?.Invoke(this, new OverlayEventArgs(context, content, duration));
        }

        /// <summary>
        /// Completes synchronously; handlers run inside the Invoke call before the
        /// already-completed task is awaited.
        /// </summary>
        public async Task Clear(object context)
        {
            ClearOverlay?.Invoke(this, new ClearOverlayEventArgs(context));
            await Task.CompletedTask;
        }

        /// <summary>
        /// Clears all overlay's registered i.e. provides global cancel.
        /// </summary>
        public async Task ClearAll()
        {
            // Guid.Empty is the context value listeners are expected to read as "all overlays";
            // this class applies no such rule itself.
            await Clear(Guid.Empty);
        }
    }
}
