/*
 * Builds project folder nodes for the project tree; MEF exports it under IProjectTreeFactory so
 * importers receive this implementation.
 */
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Virgo.ProjectActivity.UI.Management;
using FenveZa.Virgo.Project.ProjectTree.Visual;
namespace FenveZa.Virgo.Project.ProjectTree.Factories
{
    [Export(typeof(IProjectTreeFactory))]
    public class ProjectTreeFactory : IProjectTreeFactory
    {
        public IProjectFolderVisualStructure CreateProjectFolder(string text)
        {
            // The initializer sets only Text, passing the given string on unchanged.
            return new ProjectFolderVisualStructure() { Text = text };
        }
    }
}
