using System;
using System.ComponentModel;
using System.Windows;
using FenveZa.Common.Utils.General;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for DialogView.xaml
    /// </summary>
    public partial class DialogView : Window
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogView"/> class.
        /// </summary>
        public DialogView()
        {
            this.InitializeComponent();
            // Owning the main window keeps the dialog above it and lets ShowDialog block it;
            // MainWindow must already exist when a dialog is created.
            this.Owner = Application.Current.MainWindow;
        }

        #endregion

        /// <summary>
        /// Called on initialising this instance.
        /// </summary>
        /// <param name="viewModel">The view model to use for this dialog.</param>
        internal void Initialise(DialogViewModel viewModel)
        {
            Requires.NotNull(viewModel, "viewModel");
            this.DataContext = viewModel;
            // The view model decides whether this dialog can be resized at all.
            this.ResizeMode = viewModel.WindowResizeMode;

            if (ResizeMode == ResizeMode.CanResizeWithGrip || ResizeMode == ResizeMode.CanResize)
            {
                // Size limits only apply to resizable dialogs, so fixed dialogs keep the size
                // their content gives them.
                this.MinWidth = 500;
                this.MinHeight = 400;
                this.MaxWidth = 1500;
                this.MaxHeight = 1200;
            }

            // We need to listen to the dialog being closed
            viewModel.DialogClosed += this.OnViewModel_DialogClosed;
        }

        #region Overridden methods

        /// <summary>
        /// Raises the <see cref="FrameworkElement.ContentRendered"/> event. This method is invoked whenever <see cref="UIElement.IsVisible"/> is set to <c>true</c> internally.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            var viewModel = this.DataContext as DialogViewModel;

            // DataContext is null if Initialise was never called, in which case the view model is
            // not started.
            if (viewModel != null)
            {
                // Initialise the dialog once its content has been rendered
                viewModel.Initialise();
            }
        }

        /// <summary>
        /// Called when the user is about to close a window in response to a user action such as clicking the close button in the title bar, or when a call to the <see cref="Window.Close"/> method is made, and before the <see cref="FrameworkElement.Unloaded"/> event occurs.
        /// </summary>
        /// <param name="e">The <see cref="CancelEventArgs"/> that contains the event data.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            var viewModel = this.DataContext as DialogViewModel;

            if (viewModel != null)
            {
                // Closing logic
                e.Cancel = !viewModel.DialogClosing();
            }
        }

        /// <summary>
        /// Called when a window is closed.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> that contains event data.</param>
        protected override void OnClosed(EventArgs e)
        {
            var viewModel = this.DataContext as DialogViewModel;

            if (viewModel != null)
            {
                // The view model is disposed here because the window is its only owner in this
                // code.
                viewModel.Dispose();

                // Unsubscribe from events
                viewModel.DialogClosed -= this.OnViewModel_DialogClosed;
            }

            base.OnClosed(e);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when the <see cref="DialogViewModel.DialogClosed"/> event is raised.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event args.</param>
        private void OnViewModel_DialogClosed(object sender, EventArgs e)
        {
            var viewModel = sender as DialogViewModel;

            if (viewModel != null)
            {
                // Unsubscribed before Close so that the close path cannot handle the same event
                // again.
                viewModel.DialogClosed -= this.OnViewModel_DialogClosed;

                // Pass the result on and close the window
                this.DialogResult = viewModel.DialogResult;
                this.Close();
            }
        }

        #endregion
    }
}
