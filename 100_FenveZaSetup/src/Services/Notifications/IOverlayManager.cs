/*
 * Declares overlays keyed by a context object. An overlay is either a progress overlay or content
 * shown with a cancellation token or a duration. Events cover requests and clears, and clearing
 * one or all overlays is asynchronous.
 */
namespace FenveZa.Setup.Services.Notifications {

    using System;
    using System.Threading;
    using System.Threading.Tasks;
    public interface IOverlayManager {
        IProgressOverlay DisplayProgress(object context);
        void Display(object context, object content, CancellationToken cancel);
        void Display(object context, object content, TimeSpan duration);
        event EventHandler<OverlayEventArgs> OverlayRequested;
        event EventHandler<ClearOverlayEventArgs> ClearOverlay;
        Task Clear(object context);
        Task ClearAll();
    }
}
