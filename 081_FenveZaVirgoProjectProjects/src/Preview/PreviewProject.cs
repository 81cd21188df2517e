using FenveZa.Virgo.ProjectActivity.Projects.Preview;

namespace FenveZa.Virgo.Project.Projects.Preview
{
    /// <summary>
    /// Preview Project
    /// </summary>
    public class PreviewProject : IPreviewProject
    {
        /// <summary>
        /// Internal, so previews come only from the factory in this assembly.
        /// </summary>
        internal PreviewProject(string name, string notes)
        {
            Name = name;
            Notes = notes;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the notes.
        /// </summary>
        /// <value>
        /// The notes.
        /// </value>
        public string Notes { get; private set; }
    }
}
