/*
 * Wraps the given dialog in a new DialogHostWindow and shows it modally. The window is owned by
 * the application's main window when that window exists, is loaded and is not the new window
 * itself; otherwise it opens centred on the screen. The result is then handed to the dialog's
 * DialogClosed event.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.Virgo.Project.Dialogs.Hosting;
using FenveZa.Virgo.ProjectActivity.Dialogs.Hosting;
using FenveZa.Virgo.ProjectActivity.Dialogs.Services;

namespace FenveZa.Virgo.Project.Dialogs.Services
{
    /// <summary>
    /// Shows project dialogs in a <see cref="DialogHostWindow"/> owned by the main window.
    /// </summary>
    [Export(typeof(IDialogHostService))]
    public class DialogHostService : IDialogHostService
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public bool ShowDialog(IDialog dialog)
        {
            if (dialog == null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }

            var window = new DialogHostWindow(dialog);
            var mainWindow = Application.Current?.MainWindow;
            // WPF throws when Owner is set to a window that has not been shown yet, hence the
            // IsLoaded check.
            if (mainWindow != null && mainWindow != window && mainWindow.IsLoaded)
            {
                window.Owner = mainWindow;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            Logger.Debug("Showing dialog '{0}'", dialog.Title);
            // ShowDialog returns a nullable bool, so both false and null (Cancel, the close
            // button) count as not okayed.
            bool result = window.ShowDialog() == true;
            (dialog as DialogControl)?.RaiseDialogClosed(result);
            return result;
        }
    }
}
