/*
 * Loads the XAML resource dictionary and exports it through MEF as a ResourceDictionary, so an
 * importing host can merge these resources.
 */
using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.Virgo.UI.Views.Common.ParameterListings.Templates;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Resources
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
