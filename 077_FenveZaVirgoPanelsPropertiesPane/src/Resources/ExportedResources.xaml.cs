using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.Panels.PropertiesPanel.Resources
{
    /// <summary>
    /// The properties panels' view templates; the application merges every exported dictionary at start.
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
