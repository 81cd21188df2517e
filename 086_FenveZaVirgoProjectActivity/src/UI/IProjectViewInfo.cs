/*
 * View info that also exposes a project version string and raises property changes.
 */
using System.ComponentModel;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    public interface IProjectViewInfo : IViewInfo, INotifyPropertyChanged
    {
        #region Properties

        string ProjectVersion { get; }

        #endregion
    }
}
