using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.Project.ProjectLandingView.Resources
{
    /// <summary>
    /// Shows the project landing page's view model with the landing view.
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
