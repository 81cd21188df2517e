/*
 * Service that shows an IDialog and reports the outcome as a bool.
 */
using FenveZa.Virgo.ProjectActivity.Dialogs.Hosting;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Services
{
    public interface IDialogHostService
    {
        #region Methods

        bool ShowDialog(IDialog dialog);

        #endregion
    }
}
