/*
 * A view that exposes the project it belongs to.
 */
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    public interface IProjectView : IView
    {
        #region Properties

        IProject Project { get; }

        #endregion
    }
}
