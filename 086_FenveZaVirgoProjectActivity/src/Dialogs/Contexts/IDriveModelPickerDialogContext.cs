/*
 * Dialog context whose one extra member is a settable drive model, on top of validity and change
 * notification.
 */
using System.ComponentModel;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Contexts
{
    public interface IDriveModelPickerDialogContext : IDialogContext, INotifyPropertyChanged 
    {
        #region Properties

        IModel Model { get; set; }

        #endregion
    }
}
