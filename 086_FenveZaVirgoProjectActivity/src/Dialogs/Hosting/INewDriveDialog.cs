/*
 * A dialog whose context gathers the settings for a new drive.
 */
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Hosting
{
    public interface INewDriveDialog : IDialog
    {
        INewDriveDialogContext DialogContext { get; }
    }
}
