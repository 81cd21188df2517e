using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.Views.Common.ProjectDashboard.Resources
{
    /// <summary>
    /// The project dashboard's view templates; the application merges every exported dictionary at start.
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
