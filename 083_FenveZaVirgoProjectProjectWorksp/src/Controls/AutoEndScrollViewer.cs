using FenveZa.Virgo.Project.ProjectWorkspace.Events;
using FenveZa.Virgo.Project.ProjectWorkspace.ViewModels;
using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Controls
{
    /// <summary>
    /// Extension of the scroll viewer that enables auto-scrolling
    /// </summary>
    internal class AutoEndScrollViewer : ScrollViewer
    {
        #region Properties
        /// <summary>
        /// Gets or sets the timer
        /// </summary>
        private DispatcherTimer _timer { get; set; }

        /// <summary>
        /// Whether the view was at the bottom after the last scroll not caused by new content
        /// </summary>
        private bool _isAtEnd = true;
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoEndScrollViewer"/> class.
        /// </summary>
        public AutoEndScrollViewer()
        {
            
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Initializes the class
        /// </summary>
        /// <param name="viewModel">The view model</param>
        public void Initialise(ProgressOverlayViewModel viewModel)
        {
            // The handler is added but never removed, so the view model keeps this viewer alive.
            viewModel.IsSpinnerVisibleChanged += OnViewModel_IsSpinnerVisibleChanged;
        }

        /// <summary>
        /// Handle event for when the spinner is shown or hidden
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void OnViewModel_IsSpinnerVisibleChanged(object sender, IsSpinnerVisibleChangedEventArgs e)
        {
            if (e.IsSpinnerVisible)
            {
                StartScrollingToEnd();
            }
            else
            {
                StopScrollingToEnd();
            }
        }

        /// <summary>
        /// Start the auto scrolling
        /// </summary>
        private void StartScrollingToEnd()
        {
            // A new timer is made on each show. If the spinner is shown twice without a hide in
            // between, the earlier timer is dropped but keeps running.
            _timer = new DispatcherTimer();
            // Checks once a second whether to scroll.
            _timer.Interval = new TimeSpan(0, 0, 1);
            _timer.Tick += this.OnTimer_Tick;
            _timer.Start();
        }

        /// <summary>
        /// Handle event for when the timer ticks
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void OnTimer_Tick(object sender, EventArgs e)
        {
            // Scrolls only while the view is already at the bottom, so a user who has scrolled up
            // is left where they are.
            if (this.HasUserNotScrolled())
            {
                this.ScrollToEnd();
            }
        }

        /// <summary>
        /// Records whether the view is at the bottom when a scroll is not caused by new content
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnScrollChanged(ScrollChangedEventArgs e)
        {
            base.OnScrollChanged(e);
            if (e.ExtentHeightChange == 0)
            {
                _isAtEnd = this.VerticalOffset == this.ScrollableHeight;
            }
        }

        /// <summary>
        /// Determines if user has scrolled or not by comparing the vertical offset and the height 
        /// </summary>
        private bool HasUserNotScrolled()
        {
            // The comparison made on the last scroll is exact floating-point; an offset a fraction
            // short of the bottom counts as scrolled by the user.
            return _isAtEnd;
        }

        /// <summary>
        /// Stops scrolling to end
        /// </summary>
        private void StopScrollingToEnd()
        {
            if (_timer == null)
            {
                return;
            }

            _timer.Stop();
            // Cleared so a repeated hide does nothing.
            _timer = null;
        }
        #endregion Methods
    }
}
