using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Connect.Views.KeypadTool
{
    /// <summary>
    /// Exported so that the host merges the keypad tool's view template.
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
