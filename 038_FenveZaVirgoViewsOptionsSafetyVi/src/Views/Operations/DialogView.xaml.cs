/*
 * Hosts a DialogViewModel in a WPF window owned by the application's main window. Initialise must
 * be called before the window is shown: it binds the view model, applies size limits and
 * subscribes to DialogClosed. After first render the view model's Initialise runs, its
 * DialogClosing decides whether a close may proceed, and on close the view model is disposed and
 * unsubscribed. When the view model raises DialogClosed, the window copies its DialogResult and
 * closes itself.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    using System.ComponentModel;
    using System.Windows;
    using FenveZa.Common.Utils.General;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;

    /// <summary>Interaction logic for DialogView.xaml</summary>
    public partial class DialogView
    {
        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the DialogView class.</summary>
        public DialogView()
        {
            this.InitializeComponent();
            this.Owner = Application.Current.MainWindow;
        }

        #endregion

        #region Methods

        /// <summary>Initialises the view.</summary>
        /// <param name="viewModel">The view model.</param>
        internal void Initialise(DialogViewModel viewModel)
        {
            Requires.NotNull(viewModel, nameof(viewModel));

            this.DataContext = viewModel;
            this.ResizeMode = viewModel.WindowResizeMode;
            // Size limits are set only for the two resizable modes; any other mode keeps the
            // window's default limits.
            if (this.ResizeMode == ResizeMode.CanResizeWithGrip || this.ResizeMode == ResizeMode.CanResize)
            {
                this.MinWidth = 500;
                this.MinHeight = 400;
                this.MaxWidth = 1500;
                this.MaxHeight = 1200;
            }

            viewModel.DialogClosed += this.OnViewModel_DialogClosed;
        }

        /// <inheritdoc />
        protected override void OnContentRendered(System.EventArgs e)
        {
            base.OnContentRendered(e);
            // If Initialise(viewModel) was never called, DataContext is not a DialogViewModel and
            // this step is skipped.
            if (this.DataContext is DialogViewModel viewModel)
            {
                viewModel.Initialise();
            }
        }

        /// <inheritdoc />
        protected override void OnClosing(CancelEventArgs e)
        {
            if (this.DataContext is DialogViewModel viewModel)
            {
                // When DialogClosing returns false, the close is cancelled and the window stays
                // open.
                e.Cancel = !viewModel.DialogClosing();
            }
        }

        /// <inheritdoc />
        protected override void OnClosed(System.EventArgs e)
        {
            if (this.DataContext is DialogViewModel viewModel)
            {
                viewModel.Dispose();
                viewModel.DialogClosed -= this.OnViewModel_DialogClosed;
            }

            base.OnClosed(e);
        }

        /// <summary>Called when the view model's dialog is closed.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnViewModel_DialogClosed(object sender, System.EventArgs e)
        {
            if (sender is DialogViewModel viewModel)
            {
                viewModel.DialogClosed -= this.OnViewModel_DialogClosed;
                this.DialogResult = viewModel.DialogResult;
                // This close still passes through OnClosing, so DialogClosing can cancel it.
                this.Close();
            }
        }

        #endregion
    }
}
