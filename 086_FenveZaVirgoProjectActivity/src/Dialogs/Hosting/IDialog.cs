/*
 * Describes a hostable dialog: its title, OK and Cancel labels and tool tips, a settable validity
 * flag, the WPF Window that hosts it, and a DialogClosed event carrying DialogClosedEventArgs.
 */
using System;
using System.Windows;
using FenveZa.Virgo.ProjectActivity.Dialogs.Events;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Hosting
{
    public interface IDialog
    {
        #region Properties

        string Title { get; }

        string OkLabel { get; }

        string CancelLabel { get; }

        string OkToolTip { get; }

        string CancelToolTip { get; }

        bool IsValid { get; set; }

        Window HostWindow { get; }
        #endregion

        #region Events

        event EventHandler<DialogClosedEventArgs> DialogClosed;

        #endregion
    }
}
