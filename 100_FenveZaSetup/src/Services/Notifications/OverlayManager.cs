using System;
using System.Threading;

namespace FenveZa.Setup.Services.Notifications
{
    public class OverlayEventArgs : EventArgs
    {
        /// <summary>
        /// Timed overlays keep the default CancellationToken, which can never be cancelled.
        /// </summary>
        public OverlayEventArgs(object context, object content, TimeSpan duration)
        {
            this.Context = context;
            this.Content = content;
            this.Duration = duration;
        }

        /// <summary>
        /// Token-based overlays get TimeSpan.MaxValue, which marks them as blocking. They rely on
        /// the token, not on a duration.
        /// </summary>
        public OverlayEventArgs(object context, object content, CancellationToken cancellationToken)
            : this(context, content, TimeSpan.MaxValue)
        {
            CancellationToken = cancellationToken;
        }

        public object Context { get; }

        /// <summary>
        /// If it is <see cref="TimeSpan.MaxValue"/> then it should be presumed that the overlay should be shown in a blocking manner
        /// </summary>
        public TimeSpan Duration { get; }

        public CancellationToken CancellationToken { get; }

        public object Content { get; }
    }

    /// <summary>
    /// Asks for the overlay shown for the given context to be removed.
    /// </summary>
    public class ClearOverlayEventArgs : EventArgs
    {
        public ClearOverlayEventArgs(object context)
        {
            this.Context = context;
        }

        public object Context { get; }
    }

    


}
