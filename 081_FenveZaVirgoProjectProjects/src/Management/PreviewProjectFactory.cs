using System.ComponentModel.Composition;
using System.IO;
using FenveZa.Common.Utils.Serialization;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Projects.Preview;
using FenveZa.Virgo.Project.Projects.Preview;

namespace FenveZa.Virgo.Project.Projects.Management
{
    /// <summary>
    /// The preview project factory.
    /// </summary>
    [Export(typeof(IPreviewProjectFactory))]
    public class PreviewProjectFactory : IPreviewProjectFactory
    {
        /// <summary>
        /// Creates the preview project.
        /// </summary>
        /// <param name="projectFileInfo">The project file info.</param>
        /// <returns>
        ///   <see cref="IPreviewProject"/>.
        /// </returns>
        public IPreviewProject CreatePreviewProject(FileInfo projectFileInfo)
        {
            // Note that this is not the same as the ProjectFactory.CreateProject.
            // This method needs to handle all project versions, whereas ProjectFactory.CreateProject only needs to handle the no-longer-supported legacy project files.
            var raw = XMLSerialization.DeserializeFromXml<RawProject>(projectFileInfo.FullName);

            // Falls back to the file name without extension when the file has no Name element.
            var name = raw.Name ?? Path.GetFileNameWithoutExtension(projectFileInfo.FullName);

            return new PreviewProject(name, raw.Notes);
        }
    }
}
