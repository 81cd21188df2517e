/*
 * Checks a new project's folder path and name, either as a bool or as an error string.
 */
namespace FenveZa.Virgo.ProjectActivity.Projects.Validators
{
    public interface INewProjectValidator
    {
        #region Methods

        string GetErrorForPath(string path);

        string GetErrorForName(string path, string name);

        bool IsValidPath(string path);

        bool IsValidName(string path, string name);

        #endregion
    }
}
