namespace FenveZa.ActivityShell.Application.Objects
{
  /// <summary>
  /// Call order: CanRename to get the starting text, IsValidName for each candidate, then Rename.
  /// Each method returns false to refuse.
  /// </summary>
  public interface IRenamable
  {
    /// <summary>
    /// Used to initiate a Rename operation on a specific SelectedItem
    /// </summary>
    /// <param name="currentName">A suggested default renaming string to be used when starting a Rename operation</param>
    /// <returns>True if Rename is allowed for this operation</returns>
    bool CanRename(out string currentName);

    /// <summary>
    /// Used to check if a new candidate name for the SelectedItem is valid (Non Empty, No Duplicates, etc)
    /// </summary>
    /// <param name="newName">The candidate name to be validated</param>
    /// <param name="errorMessage">If invalid, contains error message to be shown to user</param>
    /// <returns>True if the candidate name is valid</returns>
    bool IsValidName(string newName, out string errorMessage);

    /// <summary>
    /// Triggers the Rename operation on the SelectedItem
    /// </summary>
    /// <param name="newName">The name to be set onto the SelectedItem</param>
    /// <returns>True if Rename was successful</returns>
    bool Rename(string newName);
  }
}
