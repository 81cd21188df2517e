/*
 * Anything that hosts a dialog exposes that IDialog through this read-only property.
 */
namespace FenveZa.Virgo.ProjectActivity.Dialogs.Hosting
{
    public interface IDialogHost
    {
        #region Properties

        IDialog Dialog { get; }

        #endregion
    }
}
