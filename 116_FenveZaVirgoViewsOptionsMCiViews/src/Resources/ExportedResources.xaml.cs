/*
 * Publishes a XAML resource dictionary through MEF under the ResourceDictionary contract, so
 * importers of that type receive it.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Virgo.Views.Options.MCiViews.Resources
{
    /// <summary>
    /// ExportedResources
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources : ResourceDictionary
    {
        public ExportedResources()
        {
            this.InitializeComponent();
        }
    }
}
