/*
 * Exports this XAML-defined resource dictionary to MEF under the ResourceDictionary contract.
 */
using System.Windows;

namespace FenveZa.Virgo.Views.Options.UF707DeviceNetViews.Resources
{
    /// <summary>
    /// Interaction logic for ExportedResources.xaml
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        public ExportedResources()
        { 
            // Loads the entries declared in the companion XAML; without this call the dictionary
            // holds none of them.
            this.InitializeComponent(); 
        }
    }
}
