namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// An interface for tree like view
    /// </summary>
    public interface IProjectTreeWorkspace
    {
        /// <summary>
        /// Function that initalizes the tree view
        /// </summary>
        void Initialise();

        /// <summary>
        /// Property that gets the View Model.
        /// </summary>
        object TreeViewModel { get; }
    }
}
