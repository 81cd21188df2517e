/*
 * Exports this XAML resource dictionary through MEF under the ResourceDictionary contract, so a
 * host importing that contract can pick it up. The constructor only loads the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.Virgo.UI.Views.ParameterCompare.UI;

namespace FenveZa.Virgo.UI.Views.ParameterCompare.Resources
{
    /// <summary>
    /// Interaction logic for ExportedResources.xaml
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
