namespace FenveZa.ActivityShell.Application.Objects
{
    /// <summary>
    /// Defines the ability of an object to be renamed.
    /// </summary>
    public interface IRenamable
    {
        /// <summary>
        /// Determines if object can currently be renamed.
        /// </summary>
        /// <param name="currentName">Returns the current name if can be renamed.</param>
        /// <returns></returns>
        bool CanRename(out string currentName);

        /// <summary>
        /// Determines if new name is valid according to implementing class rules.
        /// </summary>
        /// <param name="newName">New name to give the object.</param>
        /// <param name="errorMessage">A valid culture error message if name is not valid.</param>
        /// <returns>True if name is valid according to rules.</returns>
        bool IsValidName(string newName, out string errorMessage);

        /// <summary>
        /// Renames the object.
        /// </summary>
        /// <param name="newName">New name.</param>
        bool Rename(string newName);
    }
}
