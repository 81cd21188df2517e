/*
 * Resource dictionary exported through MEF under the ResourceDictionary contract so importers of
 * that type can find it. The constructor loads its XAML content.
 */
namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Resources
{
    using System.ComponentModel.Composition;
    using System.Windows;

    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        public ExportedResources()
        {
            InitializeComponent();
        }
    }
}
