/*
 * A dialog for picking a drive model; Initialise takes the device, and the model itself sits in
 * DialogContext.Model.
 */
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Hosting
{
    public interface IDriveModelPickerDialog : IDialog
    {
        #region Properties

        IDriveModelPickerDialogContext DialogContext { get; }

        #endregion

        #region Methods

        void Initialise(IDevice drive);

        #endregion
    }
}
