/*
 * Read-only name and notes of a previewed project.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Preview
{
    public interface IPreviewProject
    {
        #region Properties

        string Name { get; }

        string Notes { get; }

        #endregion
    }
}
