using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.Project.ProjectTree.Resources
{
    /// <summary>
    /// Shows the project tree panel's content (its view model) with the tree view.
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        public ExportedResources()
        {
            InitializeComponent();
        }
    }
}
