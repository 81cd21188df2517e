using System;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Dialogs.Events;
using FenveZa.Virgo.ProjectActivity.Dialogs.Hosting;

namespace FenveZa.Virgo.Project.Dialogs.Hosting
{
    /// <summary>
    /// Base for the dialog views the dialog host shows: the labels of the host's buttons, and IsValid
    /// following the dialog context so the host can enable OK.
    /// </summary>
    public class DialogControl : UserControl, IDialog
    {
        public static readonly DependencyProperty IsValidProperty =
            DependencyProperty.Register("IsValid", typeof(bool), typeof(DialogControl), new PropertyMetadata(false));

        public event EventHandler<DialogClosedEventArgs> DialogClosed;

        public string Title { get; protected set; }

        public string OkLabel { get; protected set; }

        public string CancelLabel { get; protected set; }

        public string OkToolTip { get; protected set; }

        public string CancelToolTip { get; protected set; }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        /// <summary>
        /// The window this dialog sits in; null until the host shows it.
        /// </summary>
        public Window HostWindow
        {
            get { return Window.GetWindow(this); }
        }

        /// <summary>
        /// Makes IsValid follow the context's validity from now on.
        /// </summary>
        protected void TrackValidity(IDialogContext dialogContext)
        {
            IsValid = dialogContext.IsValid;
            dialogContext.IsValidChanged += (sender, e) => IsValid = e.IsValid;
        }

        internal void RaiseDialogClosed(bool isOkayed)
        {
            DialogClosed?.Invoke(this, new DialogClosedEventArgs(isOkayed));
        }
    }
}
