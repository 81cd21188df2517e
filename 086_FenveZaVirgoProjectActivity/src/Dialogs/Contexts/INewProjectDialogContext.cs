/*
 * Dialog context for a new project: a settable name, folder path and IProjectTemplate, with
 * validity and change notification.
 */
using System.ComponentModel;
using FenveZa.Virgo.ProjectActivity.Templates;

namespace FenveZa.Virgo.ProjectActivity.Dialogs.Contexts
{
    public interface INewProjectDialogContext : IDialogContext, INotifyPropertyChanged
    {
        #region Properties

        string Name { get; set; }

        string Path { get; set; }

        IProjectTemplate Template { get; set; }

        #endregion
    }
}
