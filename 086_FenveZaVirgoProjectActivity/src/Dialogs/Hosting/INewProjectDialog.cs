/*
 * A dialog whose context holds the name, path and template for a new project.
 */
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Hosting
{
    public interface INewProjectDialog : IDialog
    {
        #region Properties

        INewProjectDialogContext DialogContext { get; }

        #endregion
    }
}
