/*
 * Exports this dictionary to MEF as a ResourceDictionary, so importers can merge its XAML
 * resources, which the constructor loads.
 */
using System.Windows;
using System.ComponentModel.Composition;

namespace FenveZa.Connect.Views.MediaCard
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
