/*
 * Loads this XAML resource dictionary and exports it through MEF as a ResourceDictionary.
 */
namespace FenveZa.Virgo.UI.Views.Common.DriveViewHost.Resources
{
    using System.ComponentModel.Composition;
    using System.Windows;

    [Export(typeof(ResourceDictionary))]
    public partial class ExportedResources
    {
        public ExportedResources()
        {
            InitializeComponent();
        }
    }
}
