using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Setup.Controls.Devices.DestinationConflicts.Views
{
    /// <summary>
    /// Exported so that the host merges the destination conflicts project view's template.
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
