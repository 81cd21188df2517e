/*
 * Code-behind for a XAML resource dictionary that MEF exports as a ResourceDictionary, so
 * importing parts can merge its resources.
 */
using System.Windows;
using System.ComponentModel.Composition;

namespace FenveZa.Virgo.UI.Views.GT8.SimulatedEncoderOutputSetup.Resources
{
    /// <summary>
    /// Interaction logic for ExportedResources.xaml
    /// </summary>
    [Export(typeof(System.Windows.ResourceDictionary))]
    public partial class ExportedResources : System.Windows.ResourceDictionary
    {
        public ExportedResources()
        {
            InitializeComponent();
        }
    }
}
