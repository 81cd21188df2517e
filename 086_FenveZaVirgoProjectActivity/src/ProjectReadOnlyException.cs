namespace FenveZa.Virgo.ProjectActivity
{
    /// <summary>
    /// An exception thrown by the project when files cannot be edited as the project is read-only.
    /// </summary>
    public class ProjectReadOnlyException : ProjectException
    {
        #region Instance Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectReadOnlyException"/> class.
        /// </summary>
        /// <param name="project">The <see cref="IProject"/> being saved.</param>
        public ProjectReadOnlyException(IProject project)
            :base(project)
        {
        }
        #endregion
    }
}
